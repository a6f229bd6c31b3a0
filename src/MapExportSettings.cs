/*
 * Exports the playable rectangle, centered on this object, as lower and higher limits, and draws
 * it as a flat red wire box.
 */
using SyvaNix.Common;
using UnityEngine;

public class MapExportSettings : MonoBehaviour, IJsonExportable
{	
	private const float planeMeshUnitsSize = 10f;

	public Vector2 activePlaneSize = Vector2.one;
	
	private void OnDrawGizmos()
	{
		Gizmos.matrix = gameObject.transform.localToWorldMatrix;
		Gizmos.color = Color.red;	
		Gizmos.DrawWireCube(Vector3.zero, new Vector3(activePlaneSize.x, 0, activePlaneSize.y));
	}
		
	public JSONObject GetJsonObject()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		
		JSONObject lowerMapLimitArray = new JSONObject(JSONObject.Type.ARRAY);
		// Example: size (20, 10) gives lower (-10, -5) and higher (10, 5). The limits ignore this
		// transform, while the gizmo applies its position, rotation and scale and draws size.y
		// along local z.
		Vector2 lowerMapLimit = -0.5f * activePlaneSize;
		lowerMapLimitArray.Add(new JSONObject(lowerMapLimit.x));
		lowerMapLimitArray.Add(new JSONObject(lowerMapLimit.y));
		json.AddField("lowerMapLimit", lowerMapLimitArray);

		JSONObject highMapLimitArray = new JSONObject(JSONObject.Type.ARRAY);
		Vector2 higherMapLimit = 0.5f * activePlaneSize;
		highMapLimitArray.Add(new JSONObject(higherMapLimit.x));
		highMapLimitArray.Add(new JSONObject(higherMapLimit.y));
		json.AddField("higherMapLimit", highMapLimitArray);

		return json;
	}
}
