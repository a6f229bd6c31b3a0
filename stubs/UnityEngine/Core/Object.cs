// Stand-in for the Unity engine: the base Object with its engine-null semantics, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		#region Fields

		static int s_NextInstanceId = 1;

		int m_InstanceId;
		string m_Name;
		internal bool m_Destroyed;

		#endregion

		#region Properties

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		#endregion

		public Object()
		{
		}

		public int GetInstanceID()
		{
			// IDs are handed out on the first call, counting up from 1; Unity gives every object
			// its ID when it is created.
			if (m_InstanceId == 0)
			{
				m_InstanceId = s_NextInstanceId++;
			}
			return m_InstanceId;
		}

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = 0;
			copy.m_Destroyed = false;
			return copy;
		}

		#region Engine null

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override string ToString()
		{
			return (m_Name ?? string.Empty) + " (" + GetType().FullName + ")";
		}

		#endregion

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			EngineLoop.MarkDontDestroyOnLoad(target);
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return ObjectCloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		#endregion

		#region Find

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = EngineLoop.FindObjects(type);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = found[i];
			}
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		#endregion
	}
}
