// Stand-in for the Unity engine: Debug, whose logs raise Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{

		public static void Log(object message)
		{
			Application.RaiseLog(ToText(message), string.Empty, LogType.Log);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Application.RaiseLog(ToText(message), string.Empty, LogType.Warning);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Application.RaiseLog(ToText(message), Environment.StackTrace, LogType.Error);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Application.RaiseLog("Assertion failed", Environment.StackTrace, LogType.Assert);
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Application.RaiseLog(ToText(message), Environment.StackTrace, LogType.Assert);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}

		static string ToText(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
