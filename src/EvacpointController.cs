/*
 * Declares evacuation point map objects, which add nothing to GameWorldObjectController.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;


public class EvacpointController : GameWorldObjectController 
{
}
