// Replaces NGUI: EventDelegate, a callback or a target and method name, and the lists of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	#region Fields

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	/// <summary>
	/// A one-shot delegate is removed from its list once it has run.
	/// </summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCallback;

	#endregion

	#region Construction

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	#endregion

	#region Setting and running

	public void Set(Callback call)
	{
		Clear();
		if (call != null)
		{
			MonoBehaviour mb = call.Target as MonoBehaviour;
			if (mb != null)
			{
				mTarget = mb;
				mMethodName = call.Method.Name;
			}
			mCallback = call;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mCallback = null;
	}

	/// <summary>
	/// Runs the callback, or the target's method of that name (with no parameters). A destroyed
	/// target is not called. Returns whether something ran.
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			MonoBehaviour mb = mCallback.Target as MonoBehaviour;
			if (!ReferenceEquals(mb, null) && mb == null)
			{
				return false;
			}
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return false;
		}
		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
			return false;
		}
		method.Invoke(mTarget, null);
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null)
			{
				return method;
			}
		}
		return null;
	}

	#endregion

	#region Equality

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (obj is Callback)
		{
			Callback call = (Callback)obj;
			if (mCallback != null)
			{
				return mCallback.Equals(call);
			}
			MonoBehaviour mb = call.Target as MonoBehaviour;
			return mTarget != null && mTarget == mb && mMethodName == call.Method.Name;
		}
		EventDelegate other = obj as EventDelegate;
		if (other == null)
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		if (mCallback != null || other.mCallback != null)
		{
			return mCallback != null && mCallback.Equals(other.mCallback);
		}
		return mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	public override int GetHashCode()
	{
		return 0;
	}

	#endregion

	#region Lists

	/// <summary>
	/// Runs every delegate of the list in order. One-shot delegates are removed after they ran.
	/// A delegate may change the list while it runs (remove itself, for instance).
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();

			if (i >= list.Count)
			{
				break;
			}
			if (list[i] != del)
			{
				// The list changed under this index: look at the same slot again.
				continue;
			}
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
		{
			return;
		}
		list.Clear();
		if (del != null)
		{
			list.Add(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>
	/// Adds the callback unless an equal one is in the list already; returns the delegate in the
	/// list.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev != null && ev.oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null)
		{
			return;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(ev))
			{
				return;
			}
		}
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	#endregion
}
