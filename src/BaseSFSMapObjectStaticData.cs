/*
 * Holds the static description of one map object, read from a SmartFoxServer SFSObject.
 * CreateWithSFSObject only picks the subclass from the integer "type" key and returns it unfilled,
 * so the caller must then call SetupWithSFSObject. Each subclass override calls this base setup
 * first and then reads its own keys. PrefabPath is resolved lazily from objectType and prefabId
 * and cached, so it should be read only after setup.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class BaseSFSMapObjectStaticData : ISFSSetupable
{
	public bool isStatic;

	public int mapId;

	public EObjectType objectType;

	public int prefabId;

	public Vector3 localPosition;

	public Vector3 localScale;

	public Vector3 localEulerAngles;

	protected string prefabPath = string.Empty;

	public virtual string PrefabPath
	{
		get
		{
			// An empty cache triggers the lookup, so an empty lookup result is looked up again on
			// every read.
			if (string.IsNullOrEmpty(prefabPath))
			{
				prefabPath = ResourcesStrings.GetPrefabPath(objectType, prefabId);
			}
			return prefabPath;
		}
	}

	public static BaseSFSMapObjectStaticData CreateWithSFSObject(SFSObject data)
	{
		BaseSFSMapObjectStaticData baseSFSMapObjectStaticData = null;
		// Unknown type values fall back to the plain base class instead of failing.
		switch ((EObjectType)data.GetInt("type"))
		{
		case EObjectType.PLAYER:
			baseSFSMapObjectStaticData = new PlayerSFSMapObjectStaticData();
			break;
		case EObjectType.SHELL:
			baseSFSMapObjectStaticData = new ShellSFSMapObjectStaticData();
			break;
		case EObjectType.WEAPON:
			baseSFSMapObjectStaticData = new WeaponSFSMapObjectStaticData();
			break;
		case EObjectType.OBSTACLE:
			baseSFSMapObjectStaticData = new BaseObstacleSFSMapObjectStaticData();
			break;
		case EObjectType.PICKUP:
			baseSFSMapObjectStaticData = new PickupSFSMapObjectStaticData();
			break;
		default:
			baseSFSMapObjectStaticData = new BaseSFSMapObjectStaticData();
			break;
		}
		return baseSFSMapObjectStaticData;
	}

	public virtual void SetupWithSFSObject(SFSObject data)
	{
		mapId = data.GetInt("mapId");
		objectType = (EObjectType)data.GetInt("type");
		prefabId = data.GetInt("modelId");
		// Transform data is used only when all seven keys are present; otherwise the object gets
		// position zero, scale one, no rotation and isStatic false.
		if (data.ContainsKey("posX") && data.ContainsKey("posY") && data.ContainsKey("posZ") && data.ContainsKey("scaleX") && data.ContainsKey("scaleY") && data.ContainsKey("scaleZ") && data.ContainsKey("rot"))
		{
			localPosition.x = data.GetFloat("posX");
			// Server Y and Z are swapped into Unity space: a server position (1, 2, 3) becomes
			// local (1, 3, 2), and scale is swapped the same way.
			localPosition.y = data.GetFloat("posZ");
			localPosition.z = data.GetFloat("posY");
			localScale.x = data.GetFloat("scaleX");
			localScale.y = data.GetFloat("scaleZ");
			localScale.z = data.GetFloat("scaleY");
			// Only a rotation about the vertical axis is carried.
			localEulerAngles.x = 0f;
			localEulerAngles.y = data.GetFloat("rot");
			localEulerAngles.z = 0f;
			isStatic = true;
		}
		else
		{
			localPosition = Vector3.zero;
			localScale = Vector3.one;
			localEulerAngles = Vector3.zero;
			isStatic = false;
		}
	}
}
