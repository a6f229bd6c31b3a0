// Stand-in for the Unity engine: Camera (settings and a simple projection from its transform; nothing is rendered) and GeometryUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		#region Cameras in the scene

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras)
				{
					if (camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>The enabled cameras of active objects, by depth.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled)
					{
						cameras.Add(camera);
					}
				}
				cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
				return cameras.ToArray();
			}
		}

		#endregion

		#region Viewport

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
				{
					return m_Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		#endregion

		#region Matrices

		/// <summary>World to camera space: camera space looks down -z, as in Unity.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			// This matrix is rebuilt from the transform on every read and has no setter, while
			// Unity also lets a custom matrix be set.
			get
			{
				Matrix4x4 view = Matrix4x4.Inverse(Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one));
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * view;
			}
		}

		/// <summary>
		/// This matrix is always built from the current settings and has no setter, while Unity
		/// lets a custom projection be set until ResetProjectionMatrix is called.
		/// </summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic)
				{
					float halfHeight = orthographicSize;
					float halfWidth = halfHeight * aspect;
					return Matrix4x4.Ortho(-halfWidth, halfWidth, -halfHeight, halfHeight, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		#endregion

		#region Projections

		/// <summary>A point in front of the camera in its local frame (z = distance along its forward).</summary>
		Vector3 ToLocal(Vector3 worldPoint)
		{
			return Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
		}

		Vector3 FromLocal(Vector3 localPoint)
		{
			return transform.position + transform.rotation * localPoint;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = ToLocal(position);
			float halfHeight = HalfHeightAt(local.z);
			float halfWidth = halfHeight * aspect;
			float vx = halfWidth != 0f ? 0.5f + local.x / (2f * halfWidth) : 0.5f;
			float vy = halfHeight != 0f ? 0.5f + local.y / (2f * halfHeight) : 0.5f;
			return new Vector3(vx, vy, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return FromLocal(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float vx = r.width != 0f ? (position.x - r.x) / r.width : 0f;
			float vy = r.height != 0f ? (position.y - r.y) / r.height : 0f;
			return new Vector3(vx, vy, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
			{
				return new Ray(near, transform.rotation * Vector3.forward);
			}
			return new Ray(near, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		/// <summary>Half the visible height at a distance along the forward axis.</summary>
		float HalfHeightAt(float distance)
		{
			if (orthographic)
			{
				return orthographicSize;
			}
			return distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		}

		#endregion

		/// <summary>
		/// The body is empty, while Unity removes the command buffers that were added to the
		/// camera.
		/// </summary>
		public void RemoveAllCommandBuffers()
		{
		}
	}

	public static class GeometryUtility
	{
		/// <summary>The six frustum planes (left, right, bottom, top, near, far), facing inward.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		}

		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Vector4 r0 = worldToProjectionMatrix.GetRow(0);
			Vector4 r1 = worldToProjectionMatrix.GetRow(1);
			Vector4 r2 = worldToProjectionMatrix.GetRow(2);
			Vector4 r3 = worldToProjectionMatrix.GetRow(3);
			Vector4[] rows = new Vector4[] { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				Vector3 n = new Vector3(rows[i].x, rows[i].y, rows[i].z);
				float mag = n.magnitude;
				planes[i] = mag > 0f ? new Plane(n / mag, rows[i].w / mag) : new Plane(Vector3.up, 0f);
			}
			return planes;
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center;
			Vector3 e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
				if (Vector3.Dot(n, c) + plane.distance + r < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
