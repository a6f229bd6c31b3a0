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

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
