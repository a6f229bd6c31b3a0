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

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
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
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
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

		public Component GetComponent(string type)
		{
			Type t = TypeLookup.Find(type);
			return t == null ? null : GetComponent(t);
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

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			CollectComponents(type, result);
			return result.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return ToTyped<T>(GetComponentsList(typeof(T)));
		}

		List<Component> GetComponentsList(Type type)
		{
			List<Component> result = new List<Component>();
			CollectComponents(type, result);
			return result;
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

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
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

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result, false);
			return result.ToArray();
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

		public Component GetComponentInParent(Type type)
		{
			return GetComponentInParent(type, false);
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

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (includeInactive || t.m_GameObject.activeInHierarchy)
				{
					t.m_GameObject.CollectComponents(type, result);
				}
			}
			return result.ToArray();
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return ToTyped<T>(new List<Component>(GetComponentsInParent(typeof(T), includeInactive)));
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

		public void BroadcastMessage(string methodName, object parameter)
		{
			Messaging.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messaging.Broadcast(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messaging.Broadcast(this, methodName, parameter, true, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			Messaging.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Messaging.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Messaging.Upwards(this, methodName, null, false, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Messaging.Upwards(this, methodName, value, true, options);
		}

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			return EngineLoop.FindGameObject(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.FindGameObjectsWithTag(tag);
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

}
