// Stand-in for the Unity engine: MonoBehaviour.Invoke and InvokeRepeating, called by method name.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class InvokeScheduler
	{
		sealed class Entry
		{
			public MonoBehaviour target;
			public string methodName;
			public float dueTime;
			public float repeatRate;
			public bool cancelled;
		}

		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour target, string methodName, float time, float repeatRate)
		{
			s_Entries.Add(new Entry { target = target, methodName = methodName, dueTime = Time.s_Time + time, repeatRate = repeatRate });
		}

		internal static void Cancel(MonoBehaviour target, string methodName)
		{
			foreach (Entry e in s_Entries)
			{
				if (e.target == (object)target && (methodName == null || e.methodName == methodName))
				{
					e.cancelled = true;
				}
			}
		}

		internal static void Clear()
		{
			s_Entries.Clear();
		}

		/// <summary>Calls the invokes that are due (after Update, with the coroutines).</summary>
		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.cancelled || e.target.m_Destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (Time.s_Time < e.dueTime)
				{
					continue;
				}
				if (e.repeatRate > 0f)
				{
					e.dueTime += e.repeatRate;
				}
				else
				{
					e.cancelled = true;
				}
				if (!Messaging.CallByName(e.target, e.methodName))
				{
					e.cancelled = true;
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.methodName + " couldn't be called.");
				}
			}
			s_Entries.RemoveAll(e => e.cancelled);
		}
	}
}
