/*
 * Component that receives Unity's joint-break callback and takes no action on it.
 */
using UnityEngine;
using SyvaNix.Common;


public class JointBreakObserver : MonoBehaviour 
{
	private void OnJointBreak ( float breakForce )
	{
	}
}
