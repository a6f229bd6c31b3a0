using UnityEngine;

namespace Extensions
{
	public static class MonoBehaviourExtensions
	{
		/// <summary>
		/// Stops the coroutine if there is one; a null handle (never started) is ignored.
		/// </summary>
		public static void StopCoroutineSafely(this MonoBehaviour behaviour, Coroutine routine)
		{
			if (behaviour != null && routine != null)
			{
				behaviour.StopCoroutine(routine);
			}
		}
	}
}
