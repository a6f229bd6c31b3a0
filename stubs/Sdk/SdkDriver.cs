// Stand-in for the outside SDKs' native side: a hidden object that answers their calls on later frames.
using System;
using System.Collections;
using UnityEngine;

namespace SdkStandIns
{
	/// <summary>
	/// Created on demand and kept across scene loads; the SDK stand-ins raise their callbacks through it.
	/// </summary>
	public class SdkDriver : MonoBehaviour
	{
		private static SdkDriver instance = null;

		private static SdkDriver Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject driverObject = new GameObject("_SdkDriver");
					DontDestroyOnLoad(driverObject);
					instance = driverObject.AddComponent<SdkDriver>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Runs the steps one frame apart, the first one on the next frame.
		/// </summary>
		public static void Later(params Action[] steps)
		{
			Instance.StartCoroutine(Instance.RunSteps(steps));
		}

		private IEnumerator RunSteps(Action[] steps)
		{
			foreach (Action step in steps)
			{
				yield return null;
				step();
			}
		}
	}
}
