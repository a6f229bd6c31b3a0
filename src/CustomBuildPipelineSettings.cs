using UnityEngine;

/// <summary>
/// What the build pipeline fixes for a build: the version the client reports and which kinds of
/// log lines it prints.
/// </summary>
public static class CustomBuildPipelineSettings
{
	/// <summary>
	/// Kinds of log lines, as bits of SyvaNix.Common.LogWraper.LogArea.
	/// </summary>
	[System.Flags]
	public enum ELogArea
	{
		None = 0,
		Log = 1 << 0,
		Warning = 1 << 1,
		Error = 1 << 2,

		All = Log | Warning | Error
	}

	/// <summary>
	/// The application version of this build; stored in prefs to notice upgrades and sent to the
	/// game server on login.
	/// </summary>
	public static string BuildVersion
	{
		get
		{
			return Application.version;
		}
	}

	public static ELogArea LogArea = ELogArea.All;
}
