/*
 * Adds to the obstacle export one health threshold per destruction state group, and exposes the
 * state controllers of the linked obstacle controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DestroyableObstacleGroupData
{
	public Transform stateGroupTransform;	
	public float maxHealthPercent;	
}

public class DestroyableObstacleExportData : BaseObstacleExportData
{
	[SerializeField] protected DestroyableObstacleController destroyableObstacleController;
	[HideInInspector]
	public List<DestroyableObstacleGroupData> statesGroupsData = new List<DestroyableObstacleGroupData>();

	/// <summary>
	/// Null when no controller is assigned.
	/// </summary>
	public List<DestroyableStateController> DestroyableStatesControllers
	{
		get
		{
			if (destroyableObstacleController)
			{
				return destroyableObstacleController.DestroyableStatesControllers;
			}
			return null;
		}
	}

	public override JSONObject GetJsonObject()
	{
		JSONObject obstacleObject = base.GetJsonObject();

		JSONObject hpStatesArray = new JSONObject(JSONObject.Type.ARRAY);

		// Groups without a transform are skipped, so hpStates can be shorter than the list. The
		// key is written even when the array is empty.
		if (statesGroupsData != null && statesGroupsData.Count > 0)
		{
			for (int i = 0; i < statesGroupsData.Count; i++)
			{
				if (statesGroupsData[i].stateGroupTransform)
				{	
					// Each threshold goes in as a JSON number.
					hpStatesArray.Add(new JSONObject(statesGroupsData[i].maxHealthPercent));					
				}
			}
		}
		
		obstacleObject.AddField("hpStates", hpStatesArray);

		return obstacleObject;
	}
}
