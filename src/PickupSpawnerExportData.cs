/*
 * Exports a spawner's timings and weighted pickup groups on top of the base export. Seconds become
 * whole milliseconds and probabilities become whole percent. Negative times and an empty group
 * list log errors but are still written. Each group stores prefab ids and counts in two parallel
 * arrays.
 */
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

public class PickupSpawnerExportData : BaseExportData
{
	public float timeAfterStartRound;
	public float timeAfterPickUp = 1f;	
	public float timeAfterSpawnNone = 1f;
	public List<PickupTypeProbabilityGroup> pickupTypesProbabilityGroups = new List<PickupTypeProbabilityGroup>();

	public override JSONObject GetJsonObject()
	{
		JSONObject sourceObject = base.GetJsonObject();
		
		if (timeAfterStartRound < 0f || timeAfterPickUp < 0f || timeAfterSpawnNone < 0f)
		{
			LogWraper.LogError("ERROR: PickupSpawnerExportData: some time is less zero in object: " + name);
		}
		// Example: 1.25 s gives 1250; rounding turns anything under 0.0005 s into 0.
		sourceObject.AddField("timeAfterStartRound", Mathf.RoundToInt(timeAfterStartRound*1000f));
		sourceObject.AddField("timeAfterPickUp", Mathf.RoundToInt(timeAfterPickUp*1000f));
		sourceObject.AddField("timeAfterSpawnNone", Mathf.RoundToInt(timeAfterSpawnNone*1000f));

		if (pickupTypesProbabilityGroups == null || pickupTypesProbabilityGroups.Count == 0)
		{
			LogWraper.LogError("ERROR: PickupSpawnerExportData: pickupTypesProbabilityGroups is null or empty in object: " + name);
		}
		
		JSONObject pickupTypeProbabilityGroupsArray = new JSONObject(JSONObject.Type.ARRAY);
		foreach (PickupTypeProbabilityGroup pickupTypeProbabilityGroup in pickupTypesProbabilityGroups)
		{			
			JSONObject groupObject = new JSONObject(JSONObject.Type.OBJECT);
			// Example: a probability of 0.35 is written as 35.
			groupObject.AddField("probability", Mathf.RoundToInt(pickupTypeProbabilityGroup.probability * 100f));

			JSONObject valuesArray = new JSONObject(JSONObject.Type.ARRAY);
			JSONObject countsArray = new JSONObject(JSONObject.Type.ARRAY);
			
			// A null item is skipped in both arrays, which keeps values[i] and counts[i] paired.
			foreach (PickupExportDataWithCount pickupItem in pickupTypeProbabilityGroup.items)
			{
				if (pickupItem == null)
				{
					LogWraper.LogError("ERROR: PickupSpawnerExportData: pickupItem is null in object: " + name);
					continue;
				}
				// Each item's pickup must be set. Its prefabId is written as a JSON number, not
				// its entity id.
				valuesArray.Add(new JSONObject(pickupItem.pickup.prefabId));	
				countsArray.Add(new JSONObject(pickupItem.count));
			}

			groupObject.AddField("values", valuesArray);
			groupObject.AddField("counts", countsArray);
			
			pickupTypeProbabilityGroupsArray.Add(groupObject);
		}

		sourceObject.AddField("pickupGroups", pickupTypeProbabilityGroupsArray);

        return sourceObject;
	}
}
