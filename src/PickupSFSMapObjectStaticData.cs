/*
 * Adds a pickup type and entity id to the base map object data, read after the base fields. Its
 * prefab path is resolved from type, pickup type, entity id and model id instead of type and model
 * id alone.
 */
using Sfs2X.Entities.Data;

public class PickupSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public EPickupType pickupType;

	public int entityID;

	public override string PrefabPath
	{
		get
		{
			if (string.IsNullOrEmpty(prefabPath))
			{
				prefabPath = ResourcesStrings.GetPickupPrefabPath(objectType, pickupType, entityID, prefabId);
			}
			return prefabPath;
		}
	}

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		pickupType = (EPickupType)data.GetInt("pickupType");
		entityID = data.GetInt("entityID");
	}
}
