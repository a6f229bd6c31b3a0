using UnityEngine;

public static class UserDataPrefsKeys 
{
	/// <summary>
	/// Single-letter key. Each saved key here must stay unique among all saved settings.
	/// </summary>
	public const string BuildVersion = "v";

	public const string SoftMoneyCount = "mCnt";
	public const string HardMoneyCount = "hmCnt";

	public const string HasRatedApp = "hrapp";

	public const string IsConnectedToFacebook = "fb";

	public const string StartButtonClickedTimes = "sbct";

	public const string UserAgeRange = "uar";

}
