// Stand-in for the Unity engine: finding script types by name (prefab descriptions, GetComponent(string)).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class TypeLookup
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			Type found;
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (s_Cache.TryGetValue(name, out found))
			{
				return found;
			}
			Type byName = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null)
					{
						continue;
					}
					if (t.FullName == name)
					{
						found = t;
						break;
					}
					if (byName == null && t.Name == name && typeof(Object).IsAssignableFrom(t))
					{
						byName = t;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			found = found ?? byName;
			s_Cache[name] = found;
			return found;
		}
	}
}
