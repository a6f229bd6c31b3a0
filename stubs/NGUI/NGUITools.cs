// Replaces NGUI: NGUITools, the helpers for activating, layering, adding and destroying objects.
using UnityEngine;

public static class NGUITools
{
	#region Active state

	/// <summary>
	/// Activates or deactivates the object. Activating also wakes the children up when none of
	/// them is active, down the whole hierarchy (a container whose children were all switched off
	/// comes back with them).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		SetActive(go, state, true);
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform, compatibilityMode);
		}
		else
		{
			go.SetActive(false);
		}
	}

	static void Activate(Transform t, bool compatibilityMode)
	{
		t.gameObject.SetActive(true);
		if (!compatibilityMode)
		{
			return;
		}
		int count = t.childCount;
		for (int i = 0; i < count; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < count; ++i)
		{
			Activate(t.GetChild(i), true);
		}
	}

	/// <summary>
	/// Active in the hierarchy.
	/// </summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Enabled, on an object active in the hierarchy.
	/// </summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	#endregion

	#region Hierarchy

	/// <summary>
	/// Sets the layer of the object and of everything below it.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// Instantiates the prefab under the parent with a reset local transform and the parent's
	/// layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// The component on the object or on its nearest parent that has one.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>
	/// True when child is parent or below it.
	/// </summary>
	public static bool IsChild(Transform parent, Transform child)
	{
		if (parent == null || child == null)
		{
			return false;
		}
		for (Transform t = child; t != null; t = t.parent)
		{
			if (t == parent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tells the widgets below the object that their parents changed. The replacement caches no
	/// panel or parent, so nothing is stale and nothing needs refreshing.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	#endregion

	#region Destroying

	/// <summary>
	/// Destroys the object at the end of the frame; a GameObject leaves its parent at once, so the
	/// parent's children no longer count it.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		if (obj is Transform)
		{
			obj = ((Transform)obj).gameObject;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.SetParent(null);
		}
		Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		if (t == null)
		{
			return;
		}
		while (t.childCount > 0)
		{
			Destroy(t.GetChild(t.childCount - 1).gameObject);
		}
	}

	#endregion

	#region Messages and colliders

	/// <summary>
	/// Sends the message with the parameter to every active object.
	/// </summary>
	public static void Broadcast(string funcName, object param)
	{
		GameObject[] gos = Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		if (gos == null)
		{
			return;
		}
		foreach (GameObject go in gos)
		{
			if (go != null)
			{
				go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Gives the object a box collider that covers its widgets (a flat box).
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go == null)
		{
			return null;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, considerInactive);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	#endregion
}
