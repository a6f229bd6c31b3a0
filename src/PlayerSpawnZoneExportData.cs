/*
 * Appends the spawn role and, optionally, team ids and weapon types to the base export. The role
 * is always written as an integer string, with an error logged when it is undefined. Each list is
 * written only when it is non-null and non-empty, so readers must accept either key being absent.
 */
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

public class PlayerSpawnZoneExportData : BaseExportData
{
	[SerializeField] protected EPlayerRoleType spawnObjectRoleType;
	[SerializeField] protected List<Int32> teamsIds = new List<int>();
	[SerializeField] protected List<EWeaponType> weaponTypes = new List<EWeaponType>();

	public override JSONObject GetJsonObject()
	{
		JSONObject sourceObject = base.GetJsonObject();
		
		if (spawnObjectRoleType == EPlayerRoleType.Undefined)
		{
			LogWraper.LogError("ERROR: PlayerSpawnZoneExportData: spawnObjectRoleType is undefined in object: " + name);
		}
		sourceObject.AddField("role", ((int)spawnObjectRoleType).ToString());

		if (teamsIds != null && teamsIds.Count > 0)
		{			
			JSONObject teamsArray = new JSONObject(JSONObject.Type.ARRAY);
			for (var i = 0; i < teamsIds.Count; i++)
			{
				teamsArray.Add(new JSONObject(teamsIds[i]));
			}
			sourceObject.AddField("teamsIds", teamsArray);			
		}

		if (weaponTypes != null && weaponTypes.Count > 0)
		{			
			JSONObject weaponTypesArray = new JSONObject(JSONObject.Type.ARRAY);
			for (var i = 0; i < weaponTypes.Count; i++)
			{
				// Each weapon type becomes its enum integer as a JSON number.
				weaponTypesArray.Add(new JSONObject((int)weaponTypes[i]));
			}
			sourceObject.AddField("weaponTypes", weaponTypesArray);			
		}

        return sourceObject;
	}
}
