/// <summary>
/// Keys for reading fields out of server extension responses, grouped by event: the command and
/// params wrapper, boosts, evacuation, leaderboards, user lists, pickups, kills, deaths, game-over
/// totals, initial camera, task, round, shell and lag-monitor settings, shooting, explosions,
/// dynamic objects and the king. Keys are not unique across events: "uid", "id", "p", "d", "t",
/// "v", "rs", "tid", "mid", "k", "u" and "roundTimeLeft" each appear under several constants. A key
/// is therefore meaningful only inside the payload of its own event. The two "t" keys are named as
/// millisecond values.
/// </summary>
public static class SFSExtensionResponseVariables
{
	public const string Cmd = "cmd";

	public const string ResponseData = "params";
	public const string Error = "error";

	//user boost
	public const string UserBoostBoostedId = "uid";
	public const string UserBoostCountdownMilliseconds = "t";

	//teleport
	public const string PlayerEvacuatedUserId = "uid";

	//leader board
	public const string LeaderBoardUpdateData = "d";
	public const string LeaderBoardPosition = "p";
	public const string LeaderBoardPersonalScore = "s";
	public const string LeaderBoardRoundScore = "rs";
	public const string LeaderBoardUserId = "uid";

	//teams leader board
	public const string TeamsLeaderBoardUpdateData = "d";
	public const string TeamsLeaderBoardTeamId = "tid";
	public const string TeamsLeaderBoardRoundScore = "rs";

	//users list
	public const string UsersListUpdateAddedUsers = "au";
	public const string UsersListUpdateRemovedUsers = "ru";
	public const string UsersListUserId = "uid";
	public const string UsersListNickname = "nn";
	public const string UsersListTeamId ="tid";
	public const string UsersListLevel = "lvl";
    //object pick up
    public const string ObjectPickedMapId = "mid";
    public const string PickupCount = "c";

	public const string KilledOtherPlayerUserId = "uid";
	public const string KilledOtherPlayerNickname = "un";

    public const string MultiKillsComboKillsCount = "ck";
    public const string MultiKillsKillStrikeKillsCount = "ks";

    //death
    public const string DeathKillerId = "u";
    public const string DeathPlayerFrags = "pfr";
    public const string DeathZombieFrags = "zfr";
    public const string DeathKillerType = "dt";
    public const string DeathKillerRoleType = "r";
    public const string DeathKillerName = "n";
    public const string DeathKillerModelId = "m";
	public const string DeathKillerIsKing = "k";
    public const string DeathKillerWeaponType = "w";


    //game over
    public const string GameOverTotalExperience = "tsexp";
	public const string GameOverTotalKillPlayers = "tskp";
	public const string GameOverTotalKillZombies = "tskz";
	public const string GameOverTotalKillTanks = "tskt";
	public const string GameOverTotalKillExcavators = "tske";
	public const string GameOverTotalKillStrikes = "tsks";
	public const string GameOverTotalDoubleKills = "tsdk";
	public const string GameOverTotalTripleKills = "tstk";
	public const string GameOverTotalMultiKills = "tsmk";
	public const string GameOverTotalDestroyedBarrels = "tsdb";

	public const string GameOverTotalCrownTime = "tsct";

	public const string GameOverLeaderBoardData = "lb";
	public const string GameOverTotaKingKills = "tskm";


	//evacpoint activated
	public const string EvacPointActivatedMapId = "mapId";

	//Init data
	//cam
	public const string InitCamSpeedUpZoom = "camSpeedUpZoom";
	public const string InitCamZoomVelocity = "camZoomVelocity";
	public const string InitCamVisibleDistance = "camVisibleDistance";

	public const string InitCamAngles = "camAngles";
	public const string InitCamBiasDistance = "camBiasDistance";

	public const string InitCamMoveSmoothTime = "camMoveSmoothTime";
	public const string InitCamBiasSmoothTime = "camBiasSmoothTime";

	public const string InitMapObjects = "mapObjects";

    public const string InitUsersData = "ul";
    public const string InitTeamsData = "tids";
	public const string InitLagIndicatorRanges = "netStatuses";

	public const string InitAimSendingMaxRate = "aimSendingMaxRate";
	public const string InitDirectionAimMinDelta = "dirAimMinDelta";

	public const string InitMoveSendingMaxRate = "moveSendingMaxRate";
	public const string InitDirectionMoveMinDelta = "dirMoveMinDelta";

	public const string InitTasks = "tasks";
	public const string InitTasksType = "id";
	public const string InitTasksMaxValue = "value";
	public const string InitTasksWeaponType = "weaponType";

	public const string InitRoundTime = "roundTime";
	public const string InitRoundHurryTime = "roundHurryTime";
	public const string InitRoundTimeLeft = "roundTimeLeft";

	public const string InitShellsDataDistance = "distance";
	public const string InitShellsDataOffsetX = "offsetX";
	public const string InitShellsDataOffsetY = "offsetY";
	public const string InitShellsDataSpeed = "speed";
	public const string InitObstacleDataIsStatic = "isStatic";
	public const string InitLagMonitorPeriodSeconds = "lmp";
	public const string InitLagMonitorQueueSize = "lmq";
	//round timer start
	public const string RoundTimerStartTimeLeft = "roundTimeLeft";
	//shoot
	public const string ShootCooldownMilliseconds = "t";

    //progress update
    public const string ProgressTaskId = "id";
    public const string ProgressTaskValue = "v";

	//explosion
	public const string ExplosionPosX = "x";
	public const string ExplosionPosY = "y";
	public const string ExplosionType = "et";

    public const string CreateDynamicObjectArray = "v";
    public const string CreateDynamicObjectMapId = "mid";
    public const string CreateDynamicObjectObjectId = "id";

    public const string RemoveDynamicObjectObjectId = "id";
    //shell data
    public const string ShellBodyPosition = "p";
    public const string ShellBodyAngleAndDistance = "w";
	public const string CreateShellMasterId = "uid";
	//MMOItemVariablesUpdate
	public const string MMOItemVariablesUpdateTimestamp = "ts";
    public const string MMOItemVariablesUpdateItemId = "id";

	//crown pos update
	public const string CrownPositionUpdatePos = "p";
	public const string KingDeathKillerId = "k";
    public const string KingAppearUserId = "u";
}
