/*
 * Adds the weapon type and optional shell spawn offsets to the base export, and in the editor
 * draws each offset as a small red sphere around the owning player.
 */
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

public class WeaponExportData : BaseExportData
{
	public EWeaponType weaponType;
	public List<Vector2> shellSpawnPoints = new List<Vector2>();

	private Transform mTrans;

	public Transform CachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}
	
	public override JSONObject GetJsonObject()
	{
		JSONObject sourceObject = base.GetJsonObject();

		// None counts as undefined: it is logged and still written.
		if (weaponType == EWeaponType.None)
		{			
			LogWraper.LogError("ERROR: WeaponExportData: weaponType is undefined in object: " + name);
		}
		sourceObject.AddField("weaponType", ((int)weaponType).ToString());

		// shellOffsets is omitted when the list is empty; each entry is an [x, y] number pair.
		if (shellSpawnPoints.Count > 0)
		{
			JSONObject shellOffsetsArray = new JSONObject(JSONObject.Type.ARRAY);
			foreach (Vector2 shellSpawnPoint in shellSpawnPoints)
			{
				JSONObject shellOffsetArray = new JSONObject(JSONObject.Type.ARRAY);
				shellOffsetArray.Add(new JSONObject(shellSpawnPoint.x));
				shellOffsetArray.Add(new JSONObject(shellSpawnPoint.y));				
				shellOffsetsArray.Add(shellOffsetArray);
			}
			sourceObject.AddField("shellOffsets", shellOffsetsArray);
		}

		return sourceObject;
	}
	
	private void OnDrawGizmos()
	{
		var baseWeaponController = GetComponent<BaseWeaponController>();
		// Nothing is drawn unless this object has a weapon controller with a master player.
		if (baseWeaponController && baseWeaponController.MasterPlayerController)
		{
			Gizmos.color = Color.red;
			if (shellSpawnPoints != null && shellSpawnPoints.Count > 0)
			{
				foreach (Vector2 shellPointOffset in shellSpawnPoints)
				{
					// The offset's y maps to z and is transformed by the player's transform, not
					// this weapon's. Example: (0.5, 1) lands 0.5 along the player's right and 1
					// along its forward, scaled by the player's scale.
					Vector3 globalShellPointOffset = baseWeaponController.MasterPlayerController.CachedTransform.TransformVector(new Vector3(shellPointOffset.x, 0, shellPointOffset.y));
					Gizmos.DrawSphere(baseWeaponController.MasterPlayerController.CachedTransform.position + globalShellPointOffset, 0.01f);
				}
			}
		}
	}
}
