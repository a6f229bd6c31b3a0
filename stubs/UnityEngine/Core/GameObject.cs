// Stand-in for the Unity engine: GameObject and its component model.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		#region Fields

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		internal bool m_BeingDestroyed;
		internal int m_Serial;
		string m_Tag = "Untagged";
		int m_Layer;

		#endregion

		#region Constructors

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.Register(this);
		}

		#endregion

		#region Properties

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed)
				{
					return false;
				}
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted as the tag here, and null becomes "Untagged"; Unity instead
			// throws for a tag that is not defined in its tag list.
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for
			// others.
			set { m_Layer = value; }
		}

		public bool isStatic { get; set; }

		#endregion

		#region Active state

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			EngineLoop.RefreshHierarchy(this);
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		#endregion

		#region Components

		public Component AddComponent(Type componentType)
		{
			return EngineLoop.AddComponent(this, componentType, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal void CollectComponents(Type type, List<Component> result)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					result.Add(c);
				}
			}
		}

		internal static T[] ToTyped<T>(List<Component> list)
		{
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				result[i] = (T)(object)list[i];
			}
			return result;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result, true);
			return result.Count > 0 ? result[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, result, false);
			return ToTyped<T>(result);
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> result, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			CollectComponents(type, result);
			if (firstOnly && result.Count > 0)
			{
				return;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, result, firstOnly);
				if (firstOnly && result.Count > 0)
				{
					return;
				}
			}
		}

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (includeInactive || go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T), false);
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			Messaging.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Messaging.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messaging.Send(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messaging.Send(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName)
		{
			Messaging.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			return EngineLoop.FindGameObject(name);
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

}
