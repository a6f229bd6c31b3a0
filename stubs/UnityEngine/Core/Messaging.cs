// Stand-in for the Unity engine: the script messages, found by reflection (private methods included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messaging
	{
		const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		#region Lookup

		/// <summary>All instance methods of that name, the most derived first, down to the engine's base classes.</summary>
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			MethodInfo[] methods;
			if (s_Methods.TryGetValue((type, name), out methods))
			{
				return methods;
			}
			List<MethodInfo> found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(k_Flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						found.Add(m);
					}
				}
			}
			methods = found.ToArray();
			s_Methods[(type, name)] = methods;
			return methods;
		}

		static MethodInfo FindParameterless(Type type, string name)
		{
			foreach (MethodInfo m in FindMethods(type, name))
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		internal static bool HasMethod(Type type, string name)
		{
			return FindParameterless(type, name) != null;
		}

		/// <summary>Picks the overload that takes the value (or none), as Unity's message dispatch does.</summary>
		static MethodInfo Pick(Type type, string name, object value, bool hasValue, out bool passValue)
		{
			MethodInfo parameterless = null;
			MethodInfo oneParameter = null;
			foreach (MethodInfo m in FindMethods(type, name))
			{
				ParameterInfo[] parameters = m.GetParameters();
				if (parameters.Length == 0)
				{
					if (parameterless == null)
					{
						parameterless = m;
					}
				}
				else if (oneParameter == null && hasValue)
				{
					Type pt = parameters[0].ParameterType;
					if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value))
					{
						oneParameter = m;
					}
				}
			}
			passValue = oneParameter != null;
			return oneParameter ?? parameterless;
		}

		#endregion

		#region Calls

		static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>Calls a parameterless message (Awake, Update...); a message that returns IEnumerator runs as a coroutine.</summary>
		internal static void CallLifeCycle(object target, string name)
		{
			MethodInfo method = FindParameterless(target.GetType(), name);
			if (method == null)
			{
				return;
			}
			object result = Call(target, method, null);
			StartIfRoutine(target, result);
		}

		internal static void CallLifeCycle(MonoBehaviour target, string name, object argument)
		{
			bool passValue;
			MethodInfo method = Pick(target.GetType(), name, argument, true, out passValue);
			if (method == null)
			{
				return;
			}
			object result = Call(target, method, passValue ? new object[] { argument } : null);
			StartIfRoutine(target, result);
		}

		static void StartIfRoutine(object target, object result)
		{
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour behaviour = target as MonoBehaviour;
			if (routine != null && behaviour != null)
			{
				behaviour.StartCoroutine(routine);
			}
		}

		/// <summary>Calls a method by name for StartCoroutine(string) and returns its enumerator.</summary>
		internal static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
		{
			bool passValue;
			MethodInfo method = Pick(target.GetType(), name, value, value != null, out passValue);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Call(target, method, passValue ? new object[] { value } : null) as IEnumerator;
		}

		/// <summary>Calls a parameterless method by name for Invoke; false when there is none.</summary>
		internal static bool CallByName(MonoBehaviour target, string name)
		{
			MethodInfo method = FindParameterless(target.GetType(), name);
			if (method == null)
			{
				return false;
			}
			Call(target, method, null);
			return true;
		}

		#endregion

		#region SendMessage

		static bool SendTo(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null || behaviour.m_Destroyed)
				{
					continue;
				}
				bool passValue;
				MethodInfo method = Pick(behaviour.GetType(), name, value, hasValue, out passValue);
				if (method == null)
				{
					continue;
				}
				received = true;
				StartIfRoutine(behaviour, Call(behaviour, method, passValue ? new object[] { value } : null));
			}
			return received;
		}

		static void NoReceiver(GameObject go, string name, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
			}
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!SendTo(go, name, value, hasValue))
			{
				NoReceiver(go, name, options);
			}
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!BroadcastTo(go, name, value, hasValue, true))
			{
				NoReceiver(go, name, options);
			}
		}

		static bool BroadcastTo(GameObject go, string name, object value, bool hasValue, bool isRoot)
		{
			if (!isRoot && !go.activeInHierarchy)
			{
				return false;
			}
			bool received = SendTo(go, name, value, hasValue);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				received |= BroadcastTo(child.m_GameObject, name, value, hasValue, false);
			}
			return received;
		}

		#endregion
	}
}
