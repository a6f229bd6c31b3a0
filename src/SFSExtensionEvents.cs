/// <summary>
/// Command strings naming server extension events and responses. Most are two- or three-letter
/// codes, while a few are whole words such as StartTimer, JoinGame, Init, Ready, Revive and
/// WeaponReload. The groups cover pings, item-variable updates, boosts, explosions, leaderboards
/// and user lists, dynamic objects, the king and crown, deaths, kills, pickups, tasks and
/// evacuation points. No two constants share a value, so each incoming command string matches one
/// constant.
/// </summary>
public static class SFSExtensionEvents
{
	public const string UDPPong = "up";

	public const string MMOItemVariablesUpdate = "uvu";

	public const string UserBoost = "OnUserBoostEvent";
	public const string Explosion = "de";

	public const string PlayerEvacuate = "ep";

	public const string LeaderBoardUpdate = "lbu";
	public const string TeamsLeaderBoardUpdate = "tsu";
	public const string UsersListUpdate = "ulu";
	public const string UserScoresUpdate = "usu";

	public const string RoundTimerStart = "StartTimer";

	public const string CreateDynamicObject = "cdo";
	public const string RemoveDynamicObject = "rdo";
	//King
	public const string CrownPositionUpdate = "cpu";
	public const string KingPositionUpdate = "kpu";
	public const string KingDeath = "kd";
	public const string KingAppear = "ka";

	public const string Death = "d";
	public const string GameOver = "go";
	public const string ObjectPickUp = "op";

	public const string PlayerKill = "uk";
	public const string MultiKills = "mk";
	public const string TaskProgressUpdate = "pt";

	//current universal name for normal and activatable
	public const string EvacuationPointActivate = "epa";

	public const string JoinGameResponse = "JoinGame";
	public const string InitResponse = "Init";
	public const string ReadyResponse = "Ready";
	public const string ShootResponse = "sh";
	public const string ReviveResponse = "Revive";
	public const string WeaponReloadResponse = "WeaponReload";
}
