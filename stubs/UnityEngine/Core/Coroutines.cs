// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone
		{
			// Always true in this stub, so a coroutine waiting on a plain operation resumes after
			// one frame; in Unity, isDone stays false until the operation finishes.
			get { return true; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		#region Fields

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal bool m_Running;
		internal CoroutineWait m_Wait;
		internal float m_WaitUntil;
		internal int m_WaitFrame;
		internal Coroutine m_WaitOn;
		internal AsyncOperation m_WaitAsync;

		#endregion

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}
	}

	internal enum CoroutineWait
	{
		Frame,
		Seconds,
		EndOfFrame,
		Coroutine,
		Async
	}

	/// <summary>Runs the coroutines of all behaviours at the points of the frame where Unity resumes them.</summary>
	internal static class CoroutineScheduler
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner.m_GameObject == null || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			s_Running.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Running)
			{
				if (c.m_Owner == (object)owner && c.m_Routine == routine)
				{
					Finish(c);
				}
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == (object)owner)
			{
				Finish(routine);
			}
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Running)
			{
				if (c.m_Owner == (object)owner && c.m_MethodName == methodName)
				{
					Finish(c);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Running)
			{
				if (c.m_Owner == (object)owner)
				{
					Finish(c);
				}
			}
		}

		internal static void Clear()
		{
			s_Running.Clear();
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
		}

		/// <summary>Resumes the coroutines waiting on a frame, on seconds or on an operation (after Update).</summary>
		internal static void RunUpdatePhase()
		{
			RunPhase(false);
		}

		/// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
		internal static void RunEndOfFramePhase()
		{
			RunPhase(true);
		}

		static void RunPhase(bool endOfFrame)
		{
			Coroutine[] snapshot = s_Running.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.m_Done || c.m_Running)
				{
					continue;
				}
				if (IsReady(c, endOfFrame))
				{
					Step(c);
				}
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			if (endOfFrame)
			{
				return c.m_Wait == CoroutineWait.EndOfFrame;
			}
			switch (c.m_Wait)
			{
				case CoroutineWait.Frame:
					return Time.s_FrameCount > c.m_WaitFrame;
				case CoroutineWait.Seconds:
					return Time.s_FrameCount > c.m_WaitFrame && Time.s_Time >= c.m_WaitUntil;
				case CoroutineWait.Coroutine:
					return c.m_WaitOn.m_Done;
				case CoroutineWait.Async:
					return Time.s_FrameCount > c.m_WaitFrame && c.m_WaitAsync.isDone;
				default:
					return false;
			}
		}

		/// <summary>Runs the coroutine until its next yield (through nested enumerators) and records what it waits on.</summary>
		static void Step(Coroutine c)
		{
			c.m_Running = true;
			try
			{
				while (c.m_Stack.Count > 0 && !c.m_Done)
				{
					IEnumerator top = c.m_Stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						c.m_Done = true;
						break;
					}
					if (c.m_Done || c.m_Owner.m_Destroyed)
					{
						c.m_Done = true;
						break;
					}
					if (!more)
					{
						c.m_Stack.Pop();
						continue;
					}
					object current = top.Current;
					IEnumerator nested = current as IEnumerator;
					if (nested != null)
					{
						c.m_Stack.Push(nested);
						continue;
					}
					Coroutine other = current as Coroutine;
					if (other != null)
					{
						if (other.m_Done)
						{
							continue;
						}
						c.m_Wait = CoroutineWait.Coroutine;
						c.m_WaitOn = other;
						return;
					}
					c.m_WaitFrame = Time.s_FrameCount;
					WaitForSeconds seconds = current as WaitForSeconds;
					AsyncOperation operation = current as AsyncOperation;
					if (seconds != null)
					{
						c.m_Wait = CoroutineWait.Seconds;
						c.m_WaitUntil = Time.s_Time + seconds.m_Seconds;
					}
					else if (current is WaitForEndOfFrame)
					{
						c.m_Wait = CoroutineWait.EndOfFrame;
					}
					else if (operation != null)
					{
						c.m_Wait = CoroutineWait.Async;
						c.m_WaitAsync = operation;
					}
					else
					{
						c.m_Wait = CoroutineWait.Frame;
					}
					return;
				}
				c.m_Done = true;
			}
			finally
			{
				c.m_Running = false;
			}
			if (c.m_Done)
			{
				ResumeWaiters(c);
			}
		}

		static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (!c.m_Done && !c.m_Running && c.m_Wait == CoroutineWait.Coroutine && c.m_WaitOn == finished)
				{
					Step(c);
				}
			}
		}
	}
}
