namespace TELBEVEX.Network
{
	/// <summary>
	/// The REST calls; RestAPICore maps each to its path.
	/// </summary>
	public enum ERestMethodType
	{
		Undefined = 0,
		Auth,
		RefreshToken,
		GetAccount,
		ChangeNickname,
		ConnectFBAcount,
		GetSettings,
		SubmitConnectionTest,
		CommitAndroidInAppPurchase,
		CommitIOSInAppPurchase,
		Router
	}
}
