// Stand-in for Lean Touch: finger down and up events from the engine's Input.touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	/// <summary>
	/// Made on the first subscription and kept across scene loads; each frame it reads Input.touches.
	/// </summary>
	public class LeanTouch : MonoBehaviour
	{
		private static LeanTouch instance = null;
		private static Action<LeanFinger> onFingerDown;
		private static Action<LeanFinger> onFingerUp;

		private static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

		public static event Action<LeanFinger> OnFingerDown
		{
			add
			{
				MakeInstance();
				onFingerDown += value;
			}
			remove
			{
				onFingerDown -= value;
			}
		}

		public static event Action<LeanFinger> OnFingerUp
		{
			add
			{
				MakeInstance();
				onFingerUp += value;
			}
			remove
			{
				onFingerUp -= value;
			}
		}

		private static void MakeInstance()
		{
			if (instance == null)
			{
				GameObject touchObject = new GameObject("_LeanTouch");
				DontDestroyOnLoad(touchObject);
				instance = touchObject.AddComponent<LeanTouch>();
			}
		}

		private void Update()
		{
			List<LeanFinger> lifted = new List<LeanFinger>(Fingers);

			// Only Input.touches is read, so mouse clicks make no fingers here, unlike the real
			// Lean Touch, which also turns the mouse into a finger.
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					continue;
				}

				LeanFinger finger = Fingers.Find(f => f.Index == touch.fingerId);
				if (finger == null)
				{
					finger = new LeanFinger();
					finger.Index = touch.fingerId;
					finger.StartScreenPosition = touch.position;
					finger.LastScreenPosition = touch.position;
					finger.ScreenPosition = touch.position;
					Fingers.Add(finger);
					if (onFingerDown != null)
					{
						onFingerDown(finger);
					}
				}
				else
				{
					lifted.Remove(finger);
					finger.LastScreenPosition = finger.ScreenPosition;
					finger.ScreenPosition = touch.position;
				}
			}

			foreach (LeanFinger finger in lifted)
			{
				Fingers.Remove(finger);
				if (onFingerUp != null)
				{
					onFingerUp(finger);
				}
			}
		}
	}
}
