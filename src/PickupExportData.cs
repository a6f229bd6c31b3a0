/*
 * Appends a pickup's type and entity id to the base export. pickupItem must be assigned, and an
 * undefined type only logs an error.
 */
using System;
using UnityEngine;
using SyvaNix.Common;

[Serializable]
public class PickupExportItem
{
	public EPickupType pickupType;
	public int entityID;
}

public class PickupExportData : BaseExportData
{
	public PickupExportItem pickupItem;

	public override JSONObject GetJsonObject()
	{
		JSONObject sourceObject = base.GetJsonObject();

		if (pickupItem.pickupType == EPickupType.Undefined)
		{
			LogWraper.LogError("ERROR: WeaponPickupExportData: pickupItem.pickupType is undefined in object: " + name);
		}

		// Both values go out as integer strings.
		sourceObject.AddField("pickupType", ((int)pickupItem.pickupType).ToString());
		sourceObject.AddField("entityID", pickupItem.entityID.ToString());

		return sourceObject;
	}

	/// <summary>
	/// Overrides the menu hook with another empty body.
	/// </summary>
	[ContextMenu("Set right prefab name")]
	public override void SetRightPrefabName()
	{
	}

}
