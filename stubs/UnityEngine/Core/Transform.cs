// Stand-in for the Unity engine: Transform, the hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		#region Fields

		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		#endregion

		internal Transform()
		{
		}

		#region Hierarchy

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			// No check stops p from being this transform or one of its descendants; Unity refuses
			// such a parent with an error.
			if (p == m_Parent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			EngineLoop.OnParentChanged(m_GameObject);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here; Unity
			// throws a UnityException reporting that the child is out of bounds.
			return m_Children[index];
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_Children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		public int GetSiblingIndex()
		{
			return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : EngineLoop.RootIndex(m_GameObject);
		}

		public IEnumerator GetEnumerator()
		{
			return new ChildEnumerator(this);
		}

		sealed class ChildEnumerator : IEnumerator
		{
			readonly Transform m_Outer;
			int m_Index = -1;

			public ChildEnumerator(Transform outer)
			{
				m_Outer = outer;
			}

			public object Current
			{
				get { return m_Outer.GetChild(m_Index); }
			}

			public bool MoveNext()
			{
				m_Index++;
				return m_Index < m_Outer.childCount;
			}

			public void Reset()
			{
				m_Index = -1;
			}
		}

		#endregion

		#region Local space

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		#endregion

		#region World space

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent != null ? m_Parent.localToWorldMatrix * local : local;
			}
		}

		#endregion

		#region Conversions

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
			}
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null)
			{
				p = m_Parent.InverseTransformPoint(p);
			}
			return InverseScale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				vector = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, vector);
			}
			return vector;
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			if (m_Parent != null)
			{
				vector = m_Parent.InverseTransformVector(vector);
			}
			return InverseScale(Quaternion.Inverse(m_LocalRotation) * vector, m_LocalScale);
		}

		static Vector3 InverseScale(Vector3 v, Vector3 scale)
		{
			return new Vector3(Divide(v.x, scale.x), Divide(v.y, scale.y), Divide(v.z, scale.z));
		}

		#endregion
	}
}
