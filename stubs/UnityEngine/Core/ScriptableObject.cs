// Stand-in for the Unity engine: ScriptableObject, a data asset.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			Messaging.CallLifeCycle(instance, "Awake");
			Messaging.CallLifeCycle(instance, "OnEnable");
			return instance;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type type = TypeLookup.Find(className);
			return type == null ? null : CreateInstance(type);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
