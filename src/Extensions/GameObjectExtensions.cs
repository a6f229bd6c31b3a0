/*
 * Sets isStatic on a GameObject and, by recursion, on every descendant; a null object is ignored.
 */
using UnityEngine;

namespace Extensions
{
	public static class GameObjectExtensions
	{
		public static void SetStaticRecursively(this GameObject go, bool isStatic)
		{
			if (go != null)
			{
				go.isStatic = isStatic;
				for (int i = 0; i < go.transform.childCount; i++)
				{
					go.transform.GetChild(i).gameObject.SetStaticRecursively(isStatic);
				}
			}
		}
	}
}
