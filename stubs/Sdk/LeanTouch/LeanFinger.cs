// Stand-in for Lean Touch: a finger on the screen, fed from the engine's Input.touches.
using UnityEngine;

namespace Lean
{
	public class LeanFinger
	{
		public int Index;

		public Vector2 StartScreenPosition;

		public Vector2 LastScreenPosition;

		public Vector2 ScreenPosition;

		/// <summary>
		/// The movement of the last frame; the screen has no known density here, so the scale is 1.
		/// </summary>
		public Vector2 ScaledDeltaScreenPosition
		{
			get { return ScreenPosition - LastScreenPosition; }
		}

		/// <summary>
		/// The ray from the camera (the main camera when none is given) through the start position.
		/// </summary>
		public Ray GetStartRay(Camera camera = null)
		{
			if (camera == null)
			{
				camera = Camera.main;
			}
			if (camera != null)
			{
				return camera.ScreenPointToRay(StartScreenPosition);
			}
			Debug.LogError("LeanFinger: GetStartRay: no camera");
			return default(Ray);
		}
	}
}
