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

		public static void LogWarning(object message)
		{
			Application.RaiseLog(ToText(message), string.Empty, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Application.RaiseLog(ToText(message), Environment.StackTrace, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		/// <summary>
		/// Does nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		static string ToText(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
