/*
 * Adds the allowed minion prefab ids under "possibleMinionModelIds"; the key is omitted entirely
 * when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerExportData : BaseExportData
{
	public List<int> possibleMinionsPrefabsIds = new List<int>();
	public int lootPrefabId = 1;

	public override JSONObject GetJsonObject()
	{
		JSONObject playerObject = base.GetJsonObject();				

		if (possibleMinionsPrefabsIds.Count > 0)
		{
			JSONObject minionsPrefabsIdsArray = new JSONObject(JSONObject.Type.ARRAY);
			foreach (int minionsPrefabsId in possibleMinionsPrefabsIds)
			{
				// Ids go out as JSON numbers, unlike the base fields, which are strings.
				minionsPrefabsIdsArray.Add(new JSONObject(minionsPrefabsId));
			}
			playerObject.AddField("possibleMinionModelIds", minionsPrefabsIdsArray);
		}
		
        return playerObject;
	}
}
