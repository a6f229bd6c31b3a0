/*
 * Calls a delegate with its GameObject when this component is destroyed; RemoveCallback
 * unsubscribes one handler from every DestroyListner that FindObjectsOfType returns.
 */
using UnityEngine;

public class DestroyListner : MonoBehaviour
{
	public OnDestroyCallback onDestroyCallback;

	private void OnDestroy()
	{
		if (onDestroyCallback != null)
		{
			onDestroyCallback(gameObject);
		}
	}

	public static void RemoveCallback(OnDestroyCallback callback)
	{
		DestroyListner[] destroyListner = FindObjectsOfType(typeof(DestroyListner)) as DestroyListner[];
		foreach (DestroyListner dl in destroyListner)
		{
			dl.onDestroyCallback -= callback;
		}
	}

	public delegate void OnDestroyCallback(GameObject sender);
}
