/*
 * Builds a JSON description of a placed scene object, with its type, prefab id and box-collider
 * footprints, and draws those colliders as blue wire boxes while the object is selected.
 * GetCollidersLocalCorners turns each assigned collider's world corners into this object's local
 * space. GetJsonObject and OnDrawGizmosSelected both read that list, so the exported shape and the
 * drawn shape agree. Subclasses call the base GetJsonObject first, then append their own fields.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

public class BaseExportData : MonoBehaviour, IJsonExportable
{	
	public EObjectType objectType;
	public int prefabId;
	
	public List<BoxCollider> boxColliders = new List<BoxCollider>();
	
	/// <summary>
	/// Read two at a time, each pair being one edge: 24 entries give 12 edges. Indices reach 7, so
	/// each corner list needs at least eight points.
	/// </summary>
	private readonly int[] colliderGizmoVerticesIndices = new int[]{
			1, 0, 
			0, 4, 4, 5, 5, 1, 
			1, 3, 3, 2, 2, 0,
			2, 6, 6, 7, 7, 3,			
			7, 5, 6, 4
	};
	
	/// <summary>
	/// Null colliders are skipped, so the result can be shorter than boxColliders; otherwise their
	/// order is kept.
	/// </summary>
	public List<List<Vector3>> GetCollidersLocalCorners()
	{
		List<List<Vector3>> cornersArray = new List<List<Vector3>>();
		
		foreach (BoxCollider boxCollider in boxColliders)
		{
			if (boxCollider != null)
			{
				List<Vector3> corners = new List<Vector3>();
				List<Vector3> colliderVertices = boxCollider.GetWorldCorners();
				foreach (Vector3 vertex in colliderVertices)
				{
					Vector3 localPosition = transform.InverseTransformPoint(vertex);
					corners.Add(localPosition);
				}
				cornersArray.Add(corners);
			}
		}
		
		return cornersArray;
	}
	
	public virtual JSONObject GetJsonObject()
	{
		JSONObject sourceObject = new JSONObject(JSONObject.Type.OBJECT);

		// An undefined type only logs; the export still writes its integer value.
		if (objectType == EObjectType.Undefined)
		{				
			LogWraper.LogError("ERROR: BaseExportData: objectType is undefined in object: " + name);
		}
		sourceObject.AddField("type", ((int)objectType).ToString());

		sourceObject.AddField("modelId", prefabId.ToString());


		JSONObject collidersArray = new JSONObject(JSONObject.Type.ARRAY);
		List<List<Vector3>> collidersCornersArray = GetCollidersLocalCorners();
		foreach (List<Vector3> collidersCorners in collidersCornersArray)
		{
			JSONObject colliderObject = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject verticesArray = new JSONObject(JSONObject.Type.ARRAY);
			// Four corners, with x and z only, make a flat footprint. Edges 1-0, 0-4, 4-5 and 5-1
			// are also the first four gizmo edges, so they form one closed face.
			int[] verticesIndices = {1, 0, 4, 5};
			foreach (int verticesIndice in verticesIndices)
			{
				JSONObject vertexArray = new JSONObject(JSONObject.Type.ARRAY);
				Vector3 vertex = collidersCorners[verticesIndice];
				vertexArray.Add(new JSONObject(vertex.x));
				vertexArray.Add(new JSONObject(vertex.z));
				verticesArray.Add(vertexArray);
			}
			colliderObject.AddField("vertices", verticesArray);
			collidersArray.Add(colliderObject);
		}
        
		//only if not empty, other requires to use same class for all data create colliders        
		if (collidersArray.list.Count > 0)
		{
			sourceObject.AddField("colliders", collidersArray);
		}
        return sourceObject;
	}

	[ContextMenu("TestJson")]
	public void TestJson()
	{
		LogWraper.LogWarning(GetJsonObject().ToString());
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue; 
		// Drawing in local space puts the local corners back at their world positions.
		Gizmos.matrix = gameObject.transform.localToWorldMatrix;
		List<List<Vector3>> collidersCornersArray = GetCollidersLocalCorners();
		foreach (List<Vector3> corners in collidersCornersArray)
		{			
			for (var i = 0; i < colliderGizmoVerticesIndices.Length - 1; i += 2)
			{
				Gizmos.DrawLine(corners[colliderGizmoVerticesIndices[i]], corners[colliderGizmoVerticesIndices[i + 1]]);
			}
		}
	}

	[ContextMenu("Set right prefab name")]
	public virtual void SetRightPrefabName()
	{
	}
}
