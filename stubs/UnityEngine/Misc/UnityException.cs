// Stand-in for the Unity engine: UnityException, the engine's exception type.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
