/*
 * Adds nothing to the base export: only type, prefab id and colliders.
 */
using UnityEngine;

public class EvacpointExportData : BaseExportData
{

}
