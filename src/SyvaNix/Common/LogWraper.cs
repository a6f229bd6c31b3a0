using System;
using UnityEngine;

namespace SyvaNix.Common
{
	/// <summary>
	/// The project's log front: lines go to UnityEngine.Debug when LogArea lets their kind through,
	/// and every error is also handed to OnLogError (SmartFoxConnection forwards it to the server).
	/// </summary>
	public static class LogWraper
	{
		#region Log areas

		// The bits of LogArea, as CustomBuildPipelineSettings.ELogArea has them.
		private const int LogBit = 1;
		private const int WarningBit = 2;
		private const int ErrorBit = 4;

		/// <summary>
		/// Which kinds of lines are printed, a mask of CustomBuildPipelineSettings.ELogArea; all
		/// until InitScreenUIManager sets it from the build settings.
		/// </summary>
		public static int LogArea = LogBit | WarningBit | ErrorBit;

		#endregion

		/// <summary>
		/// Raised with the message of every LogError, whether or not LogArea prints it.
		/// </summary>
		public static event Action<string> OnLogError;

		// An error logged by an OnLogError handler itself (SmartFoxConnection.SendLog does so when
		// it is not connected) is printed but not raised again, which would never end.
		private static bool isRaisingLogError;

		public static void Log(string message)
		{
			if ((LogArea & LogBit) != 0)
			{
				Debug.Log(message);
			}
		}

		public static void LogWarning(string message)
		{
			if ((LogArea & WarningBit) != 0)
			{
				Debug.LogWarning(message);
			}
		}

		public static void LogError(string message)
		{
			if ((LogArea & ErrorBit) != 0)
			{
				Debug.LogError(message);
			}

			if (OnLogError != null && !isRaisingLogError)
			{
				isRaisingLogError = true;
				try
				{
					OnLogError(message);
				}
				finally
				{
					isRaisingLogError = false;
				}
			}
		}
	}
}
