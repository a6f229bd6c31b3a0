// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		#region Life cycle state

		internal bool m_Awoken;
		internal bool m_OnEnableSent;
		internal bool m_Started;

		#endregion

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CoroutineScheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messaging.CallForEnumerator(this, methodName, value);
			if (routine == null)
			{
				return null;
			}
			return CoroutineScheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineScheduler.Stop(this, methodName);
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			InvokeScheduler.Add(this, methodName, time, -1f);
		}

		public void CancelInvoke()
		{
			InvokeScheduler.Cancel(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			InvokeScheduler.Cancel(this, methodName);
		}

		#endregion
	}
}
