/*
 * Runs one networked match on the client. When enabled on the game screen it registers SmartFox
 * and in-game message listeners, sends the init request and waits for the user's player to appear.
 * It then relays local input to the server and applies server responses to the world, camera,
 * statistics and UI messages. Extension responses are routed by their cmd string through a handler
 * table built in InitGame, and most of them are dropped until the state reaches Gaming. The state
 * moves from Inited to Waiting to Gaming to Stopped through InitGame, the Init response,
 * StartGameCoroutine and StopGame. A game-over response credits round rewards, disconnects and
 * announces the end, while a server error or a lost connection tears the match down through
 * StopGameByError.
 */
using Sfs2X.Core;
using SyvaNix.Common;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Extensions;
using TELBEVEX.Network;

/// <summary>
/// Scene-wide controller reached through Instance. Its Unity callbacks drive setup (OnEnable), the
/// round timer and camera bias (Update) and teardown (OnDisable).
/// </summary>
public class GameLogic : MonoBehaviour
{
	/// <summary>
	/// Cached singleton. OnDisable clears it, so the next Instance read searches the scene again.
	/// </summary>
	private static GameLogic instance = null;


	public GameWorldController worldController;
	public GameCameraController cameraController;
	public JoysticksBasedGameControlls inputControllsController;
	public FXManager fxManager;


	/// <summary>
	/// Lifecycle phase: Inited after InitGame, Waiting after the Init response, Gaming once the
	/// user's player exists, and Stopped after StopGame. Handlers and input methods check it before
	/// acting.
	/// </summary>
	private EGameLogicState state;
	/// <summary>
	/// Round countdown. It stays null until the Init response carries roundTimeLeft or a StartTimer
	/// response arrives.
	/// </summary>
	private Timer roundTimer;
	/// <summary>
	/// Set in OnApplicationQuit, so OnDisable skips listener removal while the application is
	/// quitting.
	/// </summary>
	private bool isShuttingDown;
	private PlayerSFSMapObjectStaticData cachedUserPlayerSFSStaticData;
	private HumanPlayerController cachedUserPlayerController;
	/// <summary>
	/// Last direction PlayerMove sent to the server and the Time.time of that send. PlayerMove
	/// compares new input against them to throttle traffic.
	/// </summary>
	private Vector2 lastMoveWasSent;
	private float lastTimeMoveWasSent;
	/// <summary>
	/// Lag monitor sampling period in seconds and queue size, taken from the Init response with
	/// defaults of 4 and 10. The period also paces ConnectionTestCoroutine.
	/// </summary>
	private int lagMonitorPeriodSeconds;
	private int lagMonitorQueueSize;
	/// <summary>
	/// Aim counterpart of the move fields, plus the shoot flag of the last aim send, so a change in
	/// shooting alone forces a new send.
	/// </summary>
	private Vector2 lastAimWasSent;
	private bool lastShootState;
	private float lastTimeAimWasSent;
	/// <summary>
	/// Throttle settings. A changed direction is sent at most once per rate interval, measured in
	/// seconds of Time.time. It is sent only if it turns by more than the epsilon, in degrees as
	/// returned by Vector2.Angle. The Init response can replace each setting with a value of at
	/// least 1e-5.
	/// </summary>
	private float moveSendingRate = 0.02f;
	private float directionMoveEpsilon = 0.002f;
	private float aimSendingRate = 0.05f;
	private float directionAimEpsilon = 0.002f;
	/// <summary>
	/// Key passed with the connection test submission. StartConnectionTest sets it to the user id.
	/// </summary>
	private int testHashCode;
	/// <summary>
	/// Half-lag samples gathered by ConnectionTestCoroutine and summarised by SubmitConnectionTest.
	/// </summary>
	private List<double> connectionTestValues = new List<double>();
	/// <summary>
	/// Counts resumes from application pause, incremented in OnApplicationPause.
	/// </summary>
	private int interruptionsCount;
	
	
	/// <summary>
	/// Ragdoll impulse settings per explosion type, set in the inspector. GetExplosionImpulseData
	/// returns the first entry whose type matches.
	/// </summary>
	[SerializeField]
	private List<ExplosionImpulseData> explosionsImpulseData = new List<ExplosionImpulseData>();
	/// <summary>
	/// Camera shake settings per explosion type, looked up the same way by GetExplosionShakeData.
	/// </summary>
	[SerializeField]
	private List<ExplosionShakeData> explosionsShakeData = new List<ExplosionShakeData>();
	/// <summary>
	/// Ascending lag thresholds parsed from the netStatuses keys of the Init response.
	/// GetLagIndicatorRangeIndex maps a lag value onto them.
	/// </summary>
	private List<int> lagIndicatorRanges = new List<int>();
	private GameObjectsPool<KingHeadAnimatorController> kingHeadsPool = new GameObjectsPool<KingHeadAnimatorController>();
	private GameLeaderBoardManager leaderBoardManager = new GameLeaderBoardManager();
	private GameUsersManager usersManager = new GameUsersManager();
	
	[SerializeField]
	protected List<Light> shadowLights = new List<Light>();

	/// <summary>
	/// For each MMO item id, holds the timestamp of the last applied value of each variable name.
	/// HandleMMOItemVarsUpdateSFSResponse uses it to drop variables from responses older than what
	/// was already applied.
	/// </summary>
	private Dictionary<int, Dictionary<string, double>> itemsVarsTimestamps = new Dictionary<int, Dictionary<string, double>>();

	/// <summary>
	/// Work that needs the user's player controller but arrived before that controller existed.
	/// StartGameCoroutine runs it once the controller is found.
	/// </summary>
	private Queue<Action> onStartDeferredActions = new Queue<Action>();
	/// <summary>
	/// Maps an extension response cmd string to its handler. InitGame rebuilds it and
	/// OnSFSEventExtensionResponse consults it.
	/// </summary>
	private Dictionary<string, Action<SFSObject>> sfsResponseHandlers = new Dictionary<string, Action<SFSObject>>();


	public GameObjectsPool<KingHeadAnimatorController> KingHeadsPool
	{
		set { kingHeadsPool = value; }
		get { return kingHeadsPool; }
	}

	/// <summary>
	/// Returns the index i of the band that holds lagValue. Band i runs from lagIndicatorRanges[i]
	/// up to, but not including, the next threshold, and the last band is open-ended. With
	/// thresholds 0, 100 and 300: lag 150 gives 1, lag 300 gives 2, lag 5000 gives 2 and lag -5
	/// gives -1. An empty list also gives -1. The bands rely on the ascending sort done in
	/// HandleInitSFSResponse.
	/// </summary>
	public int GetLagIndicatorRangeIndex(int lagValue)
	{
		if (lagIndicatorRanges != null && lagIndicatorRanges.Count > 0)
		{
			for (int i = 0; i < lagIndicatorRanges.Count; i++)
			{
				if ((i + 1 < lagIndicatorRanges.Count && lagValue >= lagIndicatorRanges[i] && lagValue < lagIndicatorRanges[i + 1]) ||
					(i + 1 == lagIndicatorRanges.Count && lagValue >= lagIndicatorRanges[i]))
					return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Highest valid band index. It is 0 when no thresholds are loaded, which looks the same as a
	/// list with one threshold.
	/// </summary>
	public int MaxLagIndicatorRangeIndex
	{
		get { return lagIndicatorRanges.Count > 0 ? lagIndicatorRanges.Count - 1 : 0; }
	}

	public GameLeaderBoardManager LeaderBoardManager
	{
		get { return leaderBoardManager; }
	}
	public GameUsersManager UsersManager
	{
		get { return usersManager; }
	}
	/// <summary>
	/// KillerId is the player who last killed the user, set from death responses and reset to -1 on
	/// each spawn. KillerSmile is the last smile that player sent; OnSFSPublicMessage updates it
	/// only for that id.
	/// </summary>
	public ESmileType KillerSmile { get; private set; }
	public int KillerId { get; private set; }
	/// <summary>
	/// Server-side id of this client's user, read in HandleInitSFSResponse. The user's player
	/// controller is looked up by it.
	/// </summary>
	public int UserId { get; private set; }

	public List<Light> ShadowLights 
	{ 
		get
		{
			return shadowLights;
		}
	}
	
	public EGameLogicState State 
	{ 
		get 
		{ 
			return state; 
		} 
	}
	/// <summary>
	/// Set by PlayerInterruptGame and cleared by the Init response. While it is true, a game-over
	/// response skips result and reward calculation.
	/// </summary>
	public bool RoundInterruptedByUser { get; private set; }

	/// <summary>
	/// True when the round has neither a length nor a countdown. This happens, for example, when
	/// the Init response carried no roundTime/roundHurryTime keys and no StartTimer has arrived:
	/// with no timer, the time left falls back to the zero round length.
	/// </summary>
	public bool IsInfinityRound 
	{
		get
		{
			return RoundTimeSeconds == 0.0f && RoundTimeLeftSeconds == 0.0f;
		}
	}
	/// <summary>
	/// An infinite round reports no running timer, even if a timer object exists.
	/// </summary>
	public bool RoundTimerStarted 
	{ 
		get 
		{ 
			return IsInfinityRound ? false : roundTimer != null && !roundTimer.IsPaused; 
		} 
	}

	public float RoundTimeSeconds { get; private set; }
	public float RoundHurryTimeSeconds { get; private set; }

	/// <summary>
	/// Before any timer exists, this reports the full round length rather than zero.
	/// </summary>
	public float RoundTimeLeftSeconds 
	{ 
		get 
		{ 
			return roundTimer != null ? roundTimer.GetLeftTime() : RoundTimeSeconds; 
		} 
	}
	
	/// <summary>
	/// Lazily searches for a GameLogic under the scene object named "Root", inactive children
	/// included, and caches it. Returns null if either one is not found.
	/// </summary>
	public static GameLogic Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject root = GameObject.Find("Root");
				if (root)
				{
					instance = root.GetComponentInChildren<GameLogic>(true);
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Starts a match only when the screen manager is on "GameUI". Anywhere else the component
	/// switches its own object off, which also runs OnDisable.
	/// </summary>
	private void OnEnable()
	{
		if (ScreensManager.Instance.CurrentScreenName == "GameUI")
		{
			SetupAllEventListners();
			InitGame();
		}
		else 
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	/// <summary>
	/// Listener removal is skipped during application quit, because OnApplicationQuit runs first
	/// and sets isShuttingDown.
	/// </summary>
	private void OnDisable()
	{
		instance = null;
		
		if (!isShuttingDown)
		{
			RemoveAllEventListners();
		}
	}

	/// <summary>
	/// Advances the round countdown and steers the camera's look-ahead bias. The bias follows the
	/// aim direction, or the move direction while the player is moving.
	/// </summary>
	private void Update()
	{
		if (roundTimer != null && !roundTimer.IsTimeEnd())
		{
			roundTimer.UpdateTime();
		}

		// Runs only while Gaming, a state entered only after the user's player controller has been
		// found.
		if (state == EGameLogicState.Gaming)
		{
			Vector3 biasVector = Vector3.zero;

			if (CachedUserPlayerController.AimActive)
			{
				biasVector = new Vector3(inputControllsController.AimDirection.x, 0, inputControllsController.AimDirection.y);
			}
			else if(CachedUserPlayerController.Velocity.x != 0 && CachedUserPlayerController.Velocity.y != 0)
			{
				biasVector = new Vector3(inputControllsController.MoveDirection.x, 0, inputControllsController.MoveDirection.y);
			}

			// A zero bias would recentre the camera. Reusing the current bias keeps the camera
			// where it is when there is no direction input.
			if(biasVector.x == 0 && biasVector.z == 0)
			{
				biasVector = cameraController.currentBiasVector;
			}

			cameraController.desiredBiasVector = biasVector;
		}
	}

	private void OnApplicationQuit()
	{
		isShuttingDown = true;
	}
	
	/// <summary>
	/// Subscribes to SmartFox connection events (only when the connection is initialized), to game
	/// message types and to the child managers. RemoveAllEventListners must detach exactly the same
	/// set.
	/// </summary>
	private void SetupAllEventListners()
	{
		if (SmartFoxConnection.IsInitialized)
		{
			SmartFoxConnection.AddEventListener(SFSEvent.CONNECTION_LOST, OnSFSEventConnectionLost);
			SmartFoxConnection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
			SmartFoxConnection.AddEventListener(SFSEvent.MMOITEM_VARIABLES_UPDATE, OnSFSEventMMOItemVariablesUpdate);
			SmartFoxConnection.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnSFSPublicMessage);
		}

		MessageSystem.AttachListener<OnPlayerReviveMessage>(OnPlayerRevive);
		MessageSystem.AttachListener<OnTaskCompletedMessage>(OnPlayerTaskCompleted);
		MessageSystem.AttachListener<OnAddMMOItemObjectToGameWorldMessage>(OnAddMMOItemObjectToGameWorld);
		MessageSystem.AttachListener<OnRemoveMMOItemObjectFromGameWorldMessage>(OnRemoveMMOItemObjectFromGameWorld);
		MessageSystem.AttachListener<OnShootMessage>(OnShoot);
		
		worldController.SetupAllEventListners();
		leaderBoardManager.SetupAllEventListners();
		usersManager.SetupAllEventListners();
		inputControllsController.SetupAllEventListners();
	}

	/// <summary>
	/// Mirror of SetupAllEventListners. OnDisable, StopGameByError and the game-over handler all
	/// call it, so it may run more than once for one match.
	/// </summary>
	private void RemoveAllEventListners()
	{
		if (SmartFoxConnection.IsInitialized)
		{
			SmartFoxConnection.RemoveEventListner(SFSEvent.CONNECTION_LOST, OnSFSEventConnectionLost);
			SmartFoxConnection.RemoveEventListner(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
			SmartFoxConnection.RemoveEventListner(SFSEvent.MMOITEM_VARIABLES_UPDATE, OnSFSEventMMOItemVariablesUpdate);
			SmartFoxConnection.RemoveEventListner(SFSEvent.PUBLIC_MESSAGE, OnSFSPublicMessage);
		}

		MessageSystem.DetachListener<OnPlayerReviveMessage>(OnPlayerRevive);
		MessageSystem.DetachListener<OnTaskCompletedMessage>(OnPlayerTaskCompleted);
		MessageSystem.DetachListener<OnAddMMOItemObjectToGameWorldMessage>(OnAddMMOItemObjectToGameWorld);
		MessageSystem.DetachListener<OnRemoveMMOItemObjectFromGameWorldMessage>(OnRemoveMMOItemObjectFromGameWorld);
		MessageSystem.DetachListener<OnShootMessage>(OnShoot);

		worldController.RemoveAllEventListners();
		leaderBoardManager.RemoveAllEventListners();
		usersManager.RemoveAllEventListners();
		inputControllsController.RemoveAllEventListners();
	}

	/// <summary>
	/// Tracks the completed task by its position in the task list, for the Sandbox and Training
	/// modes. Completing a kill task in Training moves the tutorial to its final stage.
	/// </summary>
	private void OnPlayerTaskCompleted(OnTaskCompletedMessage message)
	{
		if (TasksManager.Tasks != null)
		{
			int taskIndex = TasksManager.Tasks.IndexOf(TasksManager.Tasks.Find(t => t.type == message.type));

			if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox)
			{
				StatisticsManager.Instance.TrackEvent("SandboxTaskIsCompleted_" + taskIndex);
			}
			if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training)
			{
				StatisticsManager.Instance.TrackEvent("TrainingTaskIsCompleted_"  + taskIndex);
			}

			if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training && message.type == ETaskType.Kill)
			{
				TutorialData.Instance.TrainingGameState = ETrainingState.ShowingFinalTraining;
			}
		}
	}

	/// <summary>
	/// Tracks a respawn event for the three competitive modes, then resets per-life state through
	/// OnPlayerSpawn.
	/// </summary>
	private void OnPlayerRevive(OnPlayerReviveMessage message)
	{
		if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll)
		{
			StatisticsManager.Instance.TrackEvent("FFARespawn", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
		{
			StatisticsManager.Instance.TrackEvent("TDMRespawn", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
		{
			StatisticsManager.Instance.TrackEvent("KINGRespawn", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
        }

		OnPlayerSpawn();
	}

	/// <summary>
	/// Per-life setup shared by the first spawn and each revive. It clears life statistics,
	/// consumes perks, and starts the "GameTimer" that HandleDeathSFSResponse later finishes to
	/// measure the life. It also re-enables input, points the camera at the user's player and
	/// forgets the last killer.
	/// </summary>
	private void OnPlayerSpawn()
	{
		GameStatisticsData.Instance.ClearLifeStatistics();

		// Each spawn spends one unit of every active perk that PerkData returns.
		foreach (EPerkType perkType in CachedUserPlayerController.activePerks)
		{
			PerkItem perkItem = PerkData.Instance.GetPerk(perkType);
			if (perkItem != null)
			{
				perkItem.Count--;
			}
		}
		
		StatisticsManager.Instance.StartTrackTimeEvent("GameTimer");

		inputControllsController.enabled = true;
		cameraController.SetTarget(CachedUserPlayerController.CachedGameObject);
		KillerId = -1;
		KillerSmile = ESmileType.None;
	}
	
	/// <summary>
	/// Resets per-match state and sends the init request. The server's Init response then runs
	/// HandleInitSFSResponse, which calls ReadyGame.
	/// </summary>
	private void InitGame()
	{
		StopGameStart();
		StopConnectionTest();

		// The handler table is cleared before keys are re-added, because Dictionary.Add throws on
		// a key that already exists, as it would on a second OnEnable.
		onStartDeferredActions.Clear();
		sfsResponseHandlers.Clear();
		sfsResponseHandlers.Add("uvu", HandleMMOItemVarsUpdateSFSResponse);
		sfsResponseHandlers.Add("sh", HandleShootSFSResponse);
		sfsResponseHandlers.Add("WeaponReload", HandleWeaponReloadSFSResponse);
		sfsResponseHandlers.Add("de", HandleExplosionSFSResponse);
		sfsResponseHandlers.Add("OnUserBoostEvent", HandleUserBoostSFSResponse);
		sfsResponseHandlers.Add("op", HandleObjectPickUpSFSResponse);
		sfsResponseHandlers.Add("uk", HandlePlayerKillSFSResponse);
		sfsResponseHandlers.Add("Init", HandleInitSFSResponse);
		sfsResponseHandlers.Add("d", HandleDeathSFSResponse);
		sfsResponseHandlers.Add("go", HandleGameOverSFSResponse);
		sfsResponseHandlers.Add("Revive", HandleReviveSFSResponse);
		sfsResponseHandlers.Add("StartTimer", HandleRoundTimerStartSFSResponse);
		sfsResponseHandlers.Add("ep", HandlePlayerEvacuateSFSResponse);
		sfsResponseHandlers.Add("mk", HandleMultiKillsSFSResponse);
		sfsResponseHandlers.Add("pt", HandleTaskProgressUpdateSFSResponse);
		sfsResponseHandlers.Add("epa", HandleEvacuationPointActivateSFSResponse);
		sfsResponseHandlers.Add("cpu", HandleCrownPositionUpdateSFSResponse);
        sfsResponseHandlers.Add("kpu", HandleKingPositionUpdateSFSResponse);
        sfsResponseHandlers.Add("kd", HandleKingDeathSFSResponse);
        sfsResponseHandlers.Add("ka", HandleKingAppearSFSResponse);
		
		// Input stays off until OnPlayerSpawn turns it on.
		state = EGameLogicState.Inited;
		inputControllsController.enabled = false;

		StatisticsManager.Instance.TrackEvent("CNGameLogicInited", new Dictionary<string, object>
		{
			{"devUI", DevUI.IsEnabled}
		}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		
		// The wait coroutine starts before the init request, so it is already polling when the
		// server creates the player.
		if (SmartFoxConnection.IsLoggedIn)
		{
			StartGameStart();
			SmartFoxConnection.InitGame(WeaponData.Instance.CurrentWeapon, WeaponData.Instance.StartBoostWeaponType, PerkData.Instance.GetActiveAndAvailablePerks());
		}
		else
		{
			StopGameByError("CONNECTION_NOT_ESTABILISHED");
		}

		// Replaces any pool left from a previous match.
		KingHeadsPool = new GameObjectsPool<KingHeadAnimatorController>();
	}

	/// <summary>
	/// Marks the client as Waiting and tells the server it is ready. If the client is not logged
	/// in, the match ends with an error instead.
	/// </summary>
	private void ReadyGame()
	{
		StatisticsManager.Instance.TrackEvent("CNGameLogicReadyGame", new Dictionary<string, object>
		{
			{"devUI", DevUI.IsEnabled}
		}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));

		state = EGameLogicState.Waiting;

		if (SmartFoxConnection.IsLoggedIn)
		{
			SmartFoxConnection.ReadyGame();
		}
		else
		{
			StopGameByError("CONNECTION_NOT_ESTABILISHED");
		}
	}

	/// <summary>
	/// Restarts the wait for the user's player. The string form of StartCoroutine is used so
	/// StopGameStart can stop the coroutine by name.
	/// </summary>
	private void StartGameStart()
	{
		StopGameStart();
		StartCoroutine("StartGameCoroutine");
	}

	private void StopGameStart()
	{
		StopCoroutine("StartGameCoroutine");
	}
	
	/// <summary>
	/// Polls every frame until CachedUserPlayerController resolves or more than 10 seconds of
	/// Time.deltaTime have passed. On success it enters Gaming, requests the leaderboard, runs
	/// spawn setup, moves the audio listener to the player, announces the start and runs deferred
	/// actions. On timeout it stops the match with START_GAME_TIMEOUT.
	/// </summary>
	private IEnumerator StartGameCoroutine()
	{
		float timer = 0;
		while (CachedUserPlayerController == null)
		{
			if (timer > 10f)
			{
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}

		if (CachedUserPlayerController != null)
		{
			StatisticsManager.Instance.TrackEvent("CNGameLogicPlayerSpawned", new Dictionary<string, object>
			{
				{"devUI", DevUI.IsEnabled}
			}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));

			state = EGameLogicState.Gaming;
			SmartFoxConnection.GetLeaderBoard();
			OnPlayerSpawn();

			AudioManager.TurnOnNewListenerOnObject(CachedUserPlayerController.gameObject);
			MessageSystem.SendValueMessage(new OnGameStartedMessage());

			// Runs exactly as many actions as were queued when the loop began, oldest first.
			// Anything an action enqueues waits for a later run.
			for(int i = onStartDeferredActions.Count; i > 0; i--)
			{
				Action act = onStartDeferredActions.Dequeue();
				act();
			}
		}
		else
		{
			StatisticsManager.Instance.TrackEvent("CNGameLogicPlayerNotSpawned", new Dictionary<string, object>
			{
				{"devUI", DevUI.IsEnabled}
			}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));

			StopGameByError("START_GAME_TIMEOUT");
		}
	}
	
	/// <summary>
	/// Halts gameplay locally without touching the connection; callers remove listeners and
	/// disconnect themselves. The connection test is submitted before its coroutine stops, so the
	/// samples gathered so far are sent.
	/// </summary>
	private void StopGame()
	{
		state = EGameLogicState.Stopped;
		
		StopGameStart();
		SubmitConnectionTest();
		StopConnectionTest();

		inputControllsController.enabled = false;
		worldController.StopAllMovingGameWorldObjects();
	}
	
	/// <summary>
	/// Full teardown after a failure. It reports the error (an empty error becomes UNKNOWN_ERROR),
	/// stops the game, detaches listeners and disconnects. It then sends OnGameBreakMessage
	/// carrying the error.
	/// </summary>
	private void StopGameByError(string error)
	{
		if (string.IsNullOrEmpty(error))
		{
			error = "UNKNOWN_ERROR";
		}

		StatisticsManager.Instance.TrackEvent("CNGameLogicStoppedGameByError", new Dictionary<string, object>
		{
			{"devUI", DevUI.IsEnabled},
			{"error", error}
		}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		
		LogWraper.LogWarning("WARNING: GameLogic: StopGameByError: " + error);
		StopGame();
		RemoveAllEventListners();
		SmartFoxConnection.Disconnect();

		MessageSystem.SendValueMessage(new OnGameBreakMessage
		{
			error = error
		});
	}
	
	/// <summary>
	/// Normal end of a match. The state check prevents stopping and tracking twice.
	/// </summary>
	private void StopGameByLogic()
	{
		if (state != EGameLogicState.Stopped)
		{
			StatisticsManager.Instance.TrackEvent("CNGameLogicStoppedGameByLogic", new Dictionary<string, object>
			{
				{"devUI", DevUI.IsEnabled}
			}, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));

			StopGame();
		}
	}

	private void OnSFSEventConnectionLost(BaseEvent evt)
	{
		LogWraper.LogWarning("OnSFSEventConnectionLost");
		StopGameByError("CONNECTION_LOST");
	}
	
	/// <summary>
	/// Prepares an empty timestamp map for each item entering the world, so later variable updates
	/// can be compared. An id that already has a map is left alone.
	/// </summary>
	private void OnAddMMOItemObjectToGameWorld(OnAddMMOItemObjectToGameWorldMessage message)
	{
		if (!itemsVarsTimestamps.ContainsKey(message.cotroller.dynamicMapDataId))
		{
			itemsVarsTimestamps.Add(message.cotroller.dynamicMapDataId, new Dictionary<string, double>());
		}
	}

	/// <summary>
	/// Dropping the map means a re-added item starts with no stored timestamps.
	/// </summary>
	private void OnRemoveMMOItemObjectFromGameWorld(OnRemoveMMOItemObjectFromGameWorldMessage message)
	{
		itemsVarsTimestamps.Remove(message.cotroller.dynamicMapDataId);
	}
	
	/// <summary>
	/// Plays the shoot action on the shooter's controller when it is a human player. Other ids are
	/// ignored.
	/// </summary>
	private void OnShoot(OnShootMessage message)
	{
		HumanPlayerController playerController = worldController.GetPlayerController(message.shooterUid) as HumanPlayerController;

		if (playerController != null)
		{
			playerController.Shoot();
		}
	}
	
	/// <summary>
	/// Applies SmartFox MMO item variable changes to the matching world object. Updates are ignored
	/// outside the Waiting and Gaming states and for ids the world does not know.
	/// </summary>
	private void OnSFSEventMMOItemVariablesUpdate(BaseEvent evt)
	{
		if (state != EGameLogicState.Waiting && state != EGameLogicState.Gaming)
			return;

		MMOItem mmoItem = (MMOItem)evt.Params["mmoItem"];
		List<string> changedVars = evt.Params["changedVars"] as List<string>;
		
		GameWorldObjectController gameWorldMMOItemController = null;
		if (worldController.MMOItemGameWorldObjects.TryGetValue(mmoItem.Id, out gameWorldMMOItemController))
		{
			gameWorldMMOItemController.UpdateWithMMOItemVariables(mmoItem.GetVariables(), changedVars);
		}
	}

    /// <summary>
    /// Any response with an "error" key ends the match, even when the error text is empty.
    /// Otherwise the cmd picks a handler from sfsResponseHandlers, and unknown commands are
    /// ignored.
    /// </summary>
    private void OnSFSEventExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		SFSObject responseData = (SFSObject)evt.Params["params"];
		
		if (responseData.ContainsKey("error"))
		{
			string error = responseData.GetUtfString("error");
			if (string.IsNullOrEmpty(error))
			{
				error = "UNKNOWN_SERVER_ERROR";
			}
			
			LogWraper.LogError(string.Format("ERROR: GameLogic: OnSFSEventExtensionResponse: cmd:{0} error:{1}", cmd, error));
			StopGameByError(error);
		}
		else
		{
			// Before Gaming, only the listed commands pass. Handlers such as the shoot and reload
			// ones dereference CachedUserPlayerController, which is found before the state becomes
			// Gaming. "Ready" has no entry in the table, so it passes this check and then does
			// nothing. All other commands are dropped here, not queued.
			if (state != EGameLogicState.Gaming 
				&& cmd != "Init"
				&& cmd != "Ready"
                && cmd != "StartTimer"
                && cmd != "go"
                && cmd != "OnUserBoostEvent"
                && cmd != "cpu"
            )
				return;

			Action<SFSObject> responseHandler;
			if (sfsResponseHandlers.TryGetValue(cmd, out responseHandler))
			{
				responseHandler(responseData);
			}
		}
	}

	/// <summary>
	/// Decodes public messages by their integer cmd; only smile messages are handled.
	/// </summary>
	private void OnSFSPublicMessage(BaseEvent evt)
	{
		SFSObject responseData = (SFSObject)evt.Params["data"];
		EPublicMessageType command = (EPublicMessageType)responseData.GetInt("cmd");
		User senderUser = (User)evt.Params["sender"];
		int senderId = senderUser != null ? senderUser.Id : -1;

		// Outside Gaming, messages from senders without a user record are dropped. During Gaming
		// every sender is accepted, including the -1 used when the event has no sender.
		if (state != EGameLogicState.Gaming && UsersManager.GetUserRecord(senderId) == null)
			return;

		switch (command)
		{
			case EPublicMessageType.Smile:
				ESmileType smileType = (ESmileType)responseData.GetInt("smid");
				MessageSystem.SendValueMessage(new OnRecieveSmileMessage
				{
					type = smileType,
					sender = senderId
				});
				
				if (senderId == KillerId)
				{
					KillerSmile = smileType;
				}
				break;
		}
	}


	/// <summary>
	/// Resolved lazily from the user's player controller and stays null while that controller is
	/// missing. Once found it is kept, since this class never clears the field.
	/// </summary>
	public PlayerSFSMapObjectStaticData CachedUserPlayerSFSStaticData
	{
		get
		{
			if (cachedUserPlayerSFSStaticData == null)
			{
				PlayerController userPlayerController = CachedUserPlayerController;
				if (userPlayerController != null)
				{
					cachedUserPlayerSFSStaticData = worldController.GetSFSStaticData<PlayerSFSMapObjectStaticData>(userPlayerController.staticMapDataId);
				}
			}
			return cachedUserPlayerSFSStaticData;
		}
	}
	
	/// <summary>
	/// Looked up by UserId on each read until found, then cached. A controller that is not a
	/// HumanPlayerController resolves to null. Many methods dereference it without a null check and
	/// rely on the Gaming state to guarantee it exists.
	/// </summary>
	public HumanPlayerController CachedUserPlayerController
	{
		get
		{
			if (cachedUserPlayerController == null)
			{
				cachedUserPlayerController = worldController.GetPlayerController(UserId) as HumanPlayerController;
			}
			return cachedUserPlayerController;
		}
	}
	
	/// <summary>
	/// Starting a sprint is refused outside Gaming or while the player is dead or evacuated, but
	/// stopping one is always sent. When the camera has a sprint zoom other than 1, the zoom
	/// follows the sprint state.
	/// </summary>
	public void PlayerSprint(bool sprint)
	{
		if (State != EGameLogicState.Gaming || CachedUserPlayerController.isDead || CachedUserPlayerController.isEvacuated)
		{
			if (sprint == true)
				return;
		}
		
		SmartFoxConnection.PlayerSprint(sprint);

        if (cameraController.speedUpZoom != 1)
        {
            cameraController.desiredZoom = sprint ? cameraController.speedUpZoom : 1;
        }

		if (sprint)
		{
			MessageSystem.SendValueMessage(new OnSprintButtonPressedMessage
			{
			});
		}
	}

	/// <summary>
	/// Sends the normalized move direction, throttled. A change goes out only after moveSendingRate
	/// seconds since the last send and a turn of more than directionMoveEpsilon degrees. A zero
	/// direction, or the first direction after a zero, skips the throttle, so stops and starts
	/// reach the server at once. With the default 0.02, of two changed directions 0.01 s apart only
	/// the first is sent. Each sent direction is also applied locally through Move.
	/// </summary>
	public void PlayerMove(Vector2 direction)
	{
	    direction.Normalize();
	    var sendZero = direction.sqrMagnitude < 0.01f;

	    // A dead or evacuated player may still send zero, which lets a held stick be released.
	    if (State != EGameLogicState.Gaming || ((CachedUserPlayerController.isDead || CachedUserPlayerController.isEvacuated) && !sendZero))
	        return;

	    // After a stop has been sent, the next direction goes out immediately.
	    sendZero = sendZero || (lastMoveWasSent.sqrMagnitude < 0.01f);

	    var isTimeToSend = Time.time - lastTimeMoveWasSent > moveSendingRate;
	    var directionIsNotEqual = Vector2.Angle(lastMoveWasSent, direction) > directionMoveEpsilon;

	    var needSend = sendZero || (isTimeToSend && directionIsNotEqual);

	    if (needSend)
	    {
	        SmartFoxConnection.PlayerMove(direction);
	        lastTimeMoveWasSent = Time.time;
	        lastMoveWasSent = direction;

	        CachedUserPlayerController.Move(lastMoveWasSent);
	    }
	}

    /// <summary>
    /// Uses the same throttling as PlayerMove with aimSendingRate and directionAimEpsilon, and also
    /// sends whenever the shoot flag changes. Locally, the sent direction is shown through Aim when
    /// shooting and through Look otherwise.
    /// </summary>
    public void PlayerAim(Vector2 direction, bool shoot = false)
	{
        direction.Normalize();
        var sendZero = direction.sqrMagnitude < 0.01f;

        if (State != EGameLogicState.Gaming || ((CachedUserPlayerController.isDead || CachedUserPlayerController.isEvacuated) && !sendZero))
            return;

        sendZero = sendZero || (lastAimWasSent.sqrMagnitude < 0.01f);

        var isTimeToSend = Time.time - lastTimeAimWasSent > aimSendingRate;
        var directionIsNotEqual = Vector2.Angle(lastAimWasSent, direction) > directionAimEpsilon;
        var shootIsNotEqual = shoot != lastShootState;

        var needSend = sendZero || (isTimeToSend && directionIsNotEqual) || shootIsNotEqual;

        if (needSend)
        {
            SmartFoxConnection.PlayerAim(direction, shoot);

            lastTimeAimWasSent = Time.time;
            lastAimWasSent = direction;
            lastShootState = shoot;

            if (shoot)
            {
                CachedUserPlayerController.Aim(lastAimWasSent, lastShootState);
            }
            else
            {
                CachedUserPlayerController.Look(lastAimWasSent);
            }
        }
	}

	public void PlayerAimAndShoot(Vector2 direction)
	{
        PlayerAim(direction, true);
	}

	public void PlayerLook(Vector2 direction)
	{
        PlayerAim(direction, false);
    }

	/// <summary>
	/// Asks the server to reload only when all of these hold: the state is Gaming, the player is
	/// alive and not evacuated, the weapon uses magazine reload, the shot cooldown has finished
	/// (progress 1), and the magazine is not full. The server's WeaponReload response starts the
	/// reload cooldown.
	/// </summary>
	public void PlayerReloadWeapon()
	{
		if (state != EGameLogicState.Gaming
            || CachedUserPlayerController.isDead
            || CachedUserPlayerController.isEvacuated
			|| !CachedUserPlayerController.HasWeaponWithMagazineReload
            || CachedUserPlayerController.ShootCooldownProgress < 1
            || CachedUserPlayerController.ShootCount == CachedUserPlayerController.MagazineSize
            )
			return;

		SmartFoxConnection.WeaponReload();
	}

	/// <summary>
	/// Sets the flag before leaving, so the game-over response skips results and rewards.
	/// </summary>
	public void PlayerInterruptGame()
	{
		if (state == EGameLogicState.Gaming)
		{
			RoundInterruptedByUser = true;
			SmartFoxConnection.LeaveGame();
		}
	}

	/// <summary>
	/// Requests a revive with the same weapon, start boost weapon and perks that InitGame sends.
	/// The Revive response then clears the start boost weapon.
	/// </summary>
	public void PlayerRevive()
	{
		if (state == EGameLogicState.Gaming && CachedUserPlayerController.isDead)
		{
			SmartFoxConnection.Revive(WeaponData.Instance.CurrentWeapon, WeaponData.Instance.StartBoostWeaponType, PerkData.Instance.GetActiveAndAvailablePerks());
		}
	}

	public void PlayerSuicide()
	{
		if (state == EGameLogicState.Gaming && !CachedUserPlayerController.isDead)
		{
			SmartFoxConnection.Suicide();
		}
	}

	/// <summary>
	/// Sends the smile without checking the game state.
	/// </summary>
	public void PlayerSendChatSmile(ESmileType type)
	{
		SmartFoxConnection.SendSmile(type);
	}

	/// <summary>
	/// Submits the gathered lag samples when the app is paused and counts each resume.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			SubmitConnectionTest();
		}
		
		if (!paused)
		{
            interruptionsCount++;
        }
	}

	
	
	/// <summary>
	/// Restarts sampling with a fresh list keyed by hashCode, so samples from an earlier test are
	/// not mixed in.
	/// </summary>
	private void StartConnectionTest(int hashCode)
	{
		StopConnectionTest();
		testHashCode = hashCode;
		connectionTestValues = new List<double>();
		StartCoroutine("ConnectionTestCoroutine");
	}

	private void StopConnectionTest()
	{
		StopCoroutine("ConnectionTestCoroutine");
	}

	/// <summary>
	/// Reports the mean, standard deviation, their ratio, minimum and maximum of the samples;
	/// nothing is sent when there are no samples. Example: a mean of 50 and a deviation of 10 give
	/// a relative deviation of 0.2. It runs on StopGame and on each pause without clearing the
	/// list, so later submissions include earlier samples.
	/// </summary>
	private void SubmitConnectionTest()
	{
		if (connectionTestValues != null && connectionTestValues.Count > 0)
		{
			double mean = MathExtensions.Mean(connectionTestValues);
			double standardDeviation = MathExtensions.StandardDeviation(connectionTestValues);
			double relativeStandardDeviation = standardDeviation / mean;
			double minValue = connectionTestValues.Min();
			double maxValue = connectionTestValues.Max();
			
			RestAPICore.SubmitConnectionTest(testHashCode, mean, standardDeviation, relativeStandardDeviation, minValue, maxValue, this);
		}
	}

	/// <summary>
	/// Every lagMonitorPeriodSeconds, records half of the SmartFox lag value when it is positive,
	/// so a lag of 120 is stored as 60. It loops until StopConnectionTest stops it.
	/// </summary>
	private IEnumerator ConnectionTestCoroutine()
	{
		while (true)
		{
			if (SmartFoxConnection.IsInitialized && SmartFoxConnection.LagValue > 0)
			{
				connectionTestValues.Add(SmartFoxConnection.LagValue / 2.0f);
			}
			yield return new WaitForSeconds(lagMonitorPeriodSeconds);
		}
	}




	/// <summary>
	/// Returns the first configured shake entry for the type, skipping null entries, or null when
	/// none matches.
	/// </summary>
	private ExplosionShakeData GetExplosionShakeData(EExplosionType explosionType)
	{
		for (int i = 0; i < explosionsShakeData.Count; i++)
		{
			if(explosionsShakeData[i] != null && explosionType == explosionsShakeData[i].explosionType)
			{
				return explosionsShakeData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Shakes the world when the user's player is within maxShakeDistance of the explosion,
	/// comparing both positions in the world controller's local space. t is 0 at maxShakeDistance
	/// and 1 at minShakeDistance. With min 2, max 10 and a distance of 6, t is 0.5, so period and
	/// magnitude land halfway between their min and max. Closer than min gives t above 1, which
	/// Mathf.Lerp clamps. An unknown type only logs an error.
	/// </summary>
	private void CheckShakeEffectAfterExplosion(Vector3 explosionPosition, EExplosionType explosionType)
	{
		ExplosionShakeData explosionShakeData = GetExplosionShakeData(explosionType);

		if(explosionShakeData != null)
		{
			float distanceToPlayer = (worldController.transform.InverseTransformPoint(CachedUserPlayerController.CachedTransform.position) - explosionPosition).magnitude;
			if (distanceToPlayer <= explosionShakeData.maxShakeDistance)
			{
				float t = (explosionShakeData.maxShakeDistance - distanceToPlayer) / (explosionShakeData.maxShakeDistance- explosionShakeData.minShakeDistance);

				float period = Mathf.Lerp(explosionShakeData.periodMin, explosionShakeData.periodMax, t);
				float deltaMagnitude = Mathf.Lerp(explosionShakeData.deltaMagnitudeMin, explosionShakeData.deltaMagnitudeMax, t);

				worldController.PlayShakeEffect(true, period, deltaMagnitude);
			}
		}
		else
		{
			LogWraper.LogError("ERROR: GameLogic: explosionShakeData is NULL!");
		}
	}

	/// <summary>
	/// Impulse lookup, following the same rules as GetExplosionShakeData.
	/// </summary>
	private ExplosionImpulseData GetExplosionImpulseData(EExplosionType explosionType)
	{
		for (int i = 0; i < explosionsImpulseData.Count; i++)
		{
			if (explosionsImpulseData[i] != null && explosionType == explosionsImpulseData[i].explosionType)			{
				return explosionsImpulseData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The overlap test considers only colliders on the human and zombie layers.
	/// </summary>
	static int ragdollCollisionLayermask = LayerMask.GetMask(LayerManager.LAYER_HUMAN_NAME, LayerManager.LAYER_ZOMBIE_NAME);

	/// <summary>
	/// Pushes the ragdolls of living players near an explosion. Positions are converted between
	/// world space and the map group's local space, where explosionPosition lives. Strength uses
	/// squared distances: InverseLerp gives 0 at maxImpulseDistance and 1 at minImpulseDistance.
	/// With min 1 and max 5, a player 3 away gets t = (9 - 25) / (1 - 25) ≈ 0.67 of the way from
	/// impulsePowerMin to impulsePowerMax.
	/// </summary>
	private void CheckRagdollEffectAfterExplosion(Vector3 explosionPosition, EExplosionType explosionType)
	{
		ExplosionImpulseData explosionImpulseData = GetExplosionImpulseData(explosionType);

		if (explosionImpulseData != null)
		{			
			float minDistanceSqr = explosionImpulseData.minImpulseDistance * explosionImpulseData.minImpulseDistance;
			float maxDistanceSqr = explosionImpulseData.maxImpulseDistance * explosionImpulseData.maxImpulseDistance;
			// A player can own several colliders, so this set limits each player to one impulse.
			HashSet<PlayerController> intersected = new HashSet<PlayerController>();

			Collider[] intersectedColliders = Physics.OverlapSphere(worldController.mapObjectsGroupTransform.TransformPoint(explosionPosition), worldController.mapObjectsGroupTransform.TransformDirection(Vector3.one).x * explosionImpulseData.maxImpulseDistance, ragdollCollisionLayermask);

			foreach (Collider c in intersectedColliders)
			{
				GameWorldObjectController gameObj = worldController.GetCollidersGameWorldObject(c);
				if (gameObj && gameObj is PlayerController)
				{
					PlayerController pc = ((PlayerController)gameObj);
					if (pc && pc.playerAnimator && pc.playerAnimator.ragdoll && pc.playerAnimator.ragdoll.forceApplyRigidBody && !intersected.Contains(pc) && !pc.isDead)
					{
						Vector3 worldRbPos = pc.playerAnimator.ragdoll.forceApplyRigidBody.position;
						Vector3 relRbPos = worldController.mapObjectsGroupTransform.InverseTransformPoint(worldRbPos) - explosionPosition;

						float impulsePower = Mathf.Lerp(explosionImpulseData.impulsePowerMin, explosionImpulseData.impulsePowerMax, Mathf.InverseLerp(maxDistanceSqr, minDistanceSqr, relRbPos.sqrMagnitude));

						float z = -Mathf.Sign(relRbPos.z);
						float x = -Mathf.Sign(relRbPos.x);
						// Keeps only the horizontal offset from the explosion and tilts it by
						// 80-degree rotations around x and z, with signs taken from the offset's z
						// and x. It is then scaled to impulsePower and converted back to world
						// space.
						Vector3 impulseDirection = Vector3.Project(relRbPos, Vector3.forward) + Vector3.Project(relRbPos, Vector3.right);
						impulseDirection = Quaternion.Euler(80 * z, 0, 80 * x) * impulseDirection;
                        impulseDirection = impulseDirection.normalized * impulsePower;
                        impulseDirection = worldController.mapObjectsGroupTransform.TransformVector(impulseDirection);
                        
						pc.ForceApplyImpulseForRagdoll(impulseDirection);
						intersected.Add(pc);
					}
				}
			}

		}
		else
		{
			LogWraper.LogError("ERROR: GameLogic: explosionImpulseData is NULL! explosionType = " + explosionType);
		}
	}


    /// <summary>
    /// Each mask reads one 16-bit half of a packed crown position. UnpackCrownPosition uses the
    /// first mask for x and the second for z.
    /// </summary>
    static BitMaskPacker crownPosXBitMask = new BitMaskPacker(0x0000FFFF);
    static BitMaskPacker crownPosYBitMask = new BitMaskPacker(0xFFFF0000);


    /// <summary>
    /// Each unpacked value is narrowed to short, which keeps its low 16 bits as a signed number,
    /// then divided by 100; a short of -250 becomes -2.5. The height is 0, in map-local space.
    /// </summary>
    private Vector3 UnpackCrownPosition(int variable)
    {
        int xVar = crownPosXBitMask.UnpackVariable(variable);
        short x = (short)xVar;

        int yVar = crownPosYBitMask.UnpackVariable(variable);
        short y = (short)yVar;

        return new Vector3(x / 100.0f, 0, y / 100.0f);        
    }

    private void HandleCrownPositionUpdateSFSResponse(SFSObject response)
    {
        HandleCrownPositionUpdateSFSResponse(response, false);
    }

    private void HandleKingPositionUpdateSFSResponse(SFSObject response)
    {
        HandleCrownPositionUpdateSFSResponse(response, true);
    }
    
    /// <summary>
    /// A "p" key carries a packed map-local position, which is turned into world space and
    /// announced; the caller marks it as king or crown. If the user's player does not exist yet,
    /// the announcement is queued for StartGameCoroutine, and every queued update is sent in order.
    /// Without "p", the crown is announced as gone.
    /// </summary>
    private void HandleCrownPositionUpdateSFSResponse(SFSObject response, bool isKing)
    {
        if (response.ContainsKey("p"))
        {
            int packedPos = response.GetInt("p");
            Vector3 crownPos = instance.UnpackCrownPosition(packedPos);

            Vector3 crownWorldPos = worldController.mapObjectsGroupTransform.TransformPoint(crownPos);

            if (CachedUserPlayerController)
            {
                MessageSystem.SendValueMessage(new OnCrownPositionUpdatedMessage
                {
                    crownPosition = crownWorldPos,
                    isKing = isKing
                });
            }
            else
            {
                onStartDeferredActions.Enqueue(() =>
                {
                    MessageSystem.SendValueMessage(new OnCrownPositionUpdatedMessage
                    {
                        crownPosition = crownWorldPos,
                        isKing = isKing
                    });
                });
            }
        }
        else
        {
            MessageSystem.SendValueMessage(new OnCrownDisappearMessage());
        }
    }
    
    /// <summary>
    /// Records the life that just ended: frag counts, and per-minute rates of money and frags over
    /// the life time measured by "GameTimer". Example: 30 soft money over a 90-second life tracks
    /// 20 per minute. The rates are skipped when the timer gives no positive time. It then tracks a
    /// mode-specific death event and sends a message naming what killed the user.
    /// </summary>
    private void HandleDeathSFSResponse(SFSObject response)
	{
		GameStatisticsData.Instance.LifePlayerFrags = response.GetInt("pfr");
		GameStatisticsData.Instance.LifeZombieFrags = response.GetInt("zfr");
		StatisticsManager.Instance.TrackAutoCounterEvent("TimesZombieKilled", GameStatisticsData.Instance.LifeZombieFrags, StatisticsCounterEventsSettings.GlobalZFrags);

		float lifeTime = StatisticsManager.Instance.FinishTrackTimeEvent("GameTimer", StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		if (lifeTime > 0)
		{
			StatisticsManager.Instance.TrackEvent("GameSoftMoneyPerMinute", (GameStatisticsData.Instance.LifeSoftMoneyProfit / lifeTime) * 60, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
			StatisticsManager.Instance.TrackEvent("GameHardMoneyPerMinute", (GameStatisticsData.Instance.LifeHardMoneyProfit / lifeTime) * 60, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
			StatisticsManager.Instance.TrackEvent("GameZFragsPerMinute", (GameStatisticsData.Instance.LifeZombieFrags / lifeTime) * 60, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
			StatisticsManager.Instance.TrackEvent("GamePFragsPerMinute", (GameStatisticsData.Instance.LifePlayerFrags / lifeTime) * 60, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}

		if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox)
		{
			StatisticsManager.Instance.TrackEvent("SandboxDeath");
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll)
		{
			StatisticsManager.Instance.TrackEvent("FFADeath", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
		{
			StatisticsManager.Instance.TrackEvent("TDMDeath", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
		{
			StatisticsManager.Instance.TrackEvent("KINGDeath", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
        }

        // Killer data is read only for player deaths. Roles and death types not handled here send
        // no message.
        EDeathType deathType = (EDeathType)response.GetInt("dt");

		switch (deathType)
		{
			case EDeathType.Player:
				{
					EPlayerRoleType killerRole = (EPlayerRoleType)response.GetInt("r");

					switch (killerRole)
					{
						case EPlayerRoleType.WOMAN:
							{
                                // Stored so that a later smile from this player becomes
                                // KillerSmile.
                                KillerId = response.GetInt("u");
								string killerNickname = response.GetUtfString("n");

								int killerModelId = response.GetInt("m");
								bool killerIsKing = response.GetBool("k");
								
								EWeaponType weaponType = (EWeaponType)response.GetInt("w");

								MessageSystem.SendValueMessage(new OnPlayerKilledByPlayerMessage
								{
									killerNickname = killerNickname,
									killerModelId = killerModelId,
									killerIsKing = killerIsKing,
									weaponType = weaponType
								});
							}
							break;
						case EPlayerRoleType.Zombie:
							{
								MessageSystem.SendValueMessage(new OnPlayerKilledByZombieMessage
								{
								});
							}
							break;
					}
				}
				break;
			case EDeathType.Environment:
				{
					MessageSystem.SendValueMessage(new OnPlayerKilledByEnvironmentMessage
					{
					});
				}
				break;
		}
        // Light impact feedback runs for every death, whatever its type.
        ShakeManager.StartLightShakeImpactFeedback();
	}

	/// <summary>
	/// Adds the static map object named by mapId to the world and announces it as an evacuation
	/// point. The cast requires that object to be an EvacpointController.
	/// </summary>
	private void HandleEvacuationPointActivateSFSResponse(SFSObject response)
	{
        int mapID = response.GetInt("mapId");
        BaseSFSMapObjectStaticData data = worldController.GetSFSStaticData<BaseSFSMapObjectStaticData>(mapID);
        EvacpointController evacpoint = (EvacpointController)worldController.AddStaticGameWorldObject(data);
        MessageSystem.SendValueMessage(new OnEvacPointActivatedMessage
        {
            evacpointController = evacpoint
        });
    }

    /// <summary>
    /// The server sends a 2D point: its y becomes the map's z axis, and the height is fixed at 0.5
    /// in map-local space.
    /// </summary>
    private void HandleExplosionSFSResponse(SFSObject response)
	{
		float x = response.GetFloat("x");
		float y = response.GetFloat("y");
		Vector3 position = new Vector3(x, 0.5f, y);

		EExplosionType explosionType = (EExplosionType)response.GetInt("et");

		CheckShakeEffectAfterExplosion(position, explosionType);
		CheckRagdollEffectAfterExplosion(position, explosionType);
	}
	
	/// <summary>
	/// Closes the round. It puts the round timer to sleep, removes evacuated players from view, and
	/// loads the final leaderboard and round statistics. Unless the user left, it decides the
	/// result and credits rewards. It then stops the game, detaches listeners, disconnects and
	/// sends OnGameEndedMessage.
	/// </summary>
	private void HandleGameOverSFSResponse(SFSObject response)
	{
		if (roundTimer != null)
		{
			roundTimer.Sleep();
		}

		HumanPlayerController cachedPlayerController = CachedUserPlayerController;
		if (cachedPlayerController != null && cachedPlayerController.isEvacuated)
		{
			cameraController.SetTarget(null);
		}

		// Iterates over a snapshot, so detaching objects cannot disturb the enumeration of the
		// world's dictionary.
		GameWorldObjectController[] mmoItemGameWorldObjects = worldController.MMOItemGameWorldObjects.Values.ToArray();
		for (int i = 0; i < mmoItemGameWorldObjects.Length; i++)
		{
			HumanPlayerController humanPlayerController = mmoItemGameWorldObjects[i] as HumanPlayerController;
			if (humanPlayerController != null && humanPlayerController.isEvacuated)
			{
				worldController.DetachGameWorldObject(humanPlayerController);
				humanPlayerController.DisappearFromWorld(2f);
			}
		}
		
		LeaderBoardManager.UpdateUsersLeaderBoardData(response.GetSFSArray("lb"));

		// Read before the statistics are parsed. An interrupted round gets no result, no rewards
		// and no money tracking.
		bool interruptedByUser = RoundInterruptedByUser;

        GameStatisticsData.Instance.ParseLastRoundStatisticsData(response);

		if (!interruptedByUser)
		{
			switch (GameStatisticsData.Instance.LastGameMode)
			{
				case EGameModeType.TeamDeathMatch:
					GameStatisticsData.Instance.RoundResult = CheckTDMGameResult();
					break;
				case EGameModeType.FreeForAll:
					GameStatisticsData.Instance.RoundResult = CheckFFAGameResult();
					break;
				case EGameModeType.KillingTram:
					GameStatisticsData.Instance.RoundResult = CheckKINGGameResult();
					break;
			}
		    
			// Rewards by mode. FFA and King add 1 soft money for a personal score up to 6,
			// otherwise 4 × floor(ln score): a score of 7 gives 4, 20 gives 8 and 100 gives 16.
			// The round's soft and hard profit, pickups included, is then credited to the user.
			// Sandbox adds its configured soft and hard money rewards before crediting and ignores
			// other reward types.
			switch (GameStatisticsData.Instance.LastGameMode)
			{
				case EGameModeType.TeamDeathMatch:
					{
						if (GameStatisticsData.Instance.RoundResult == EGameResultType.Win)
						{
							int playerPosition = LeaderBoardManager.GetUserLeaderBoardPosition(UserId);
							int winningMoneyCount = 0;

							// Leaderboard positions are 1-based, so position 1 reads index 0.
							// Positions past the table, and no position (-1: the user is not in the
							// leaderboard), add nothing. Example: multiplier 0.5 and 7 enemy-team
							// frags gives ceil(3.5) = 4.
							if (playerPosition >= 1 && playerPosition - 1 < GameConstants.tdmSoftMoneyProfitPositions.Count)
							{
								float winningMultiplier = GameConstants.tdmSoftMoneyProfitPositions[playerPosition - 1];
								winningMoneyCount = Mathf.CeilToInt(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.UserFrags] * winningMultiplier);
							}

							GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] += winningMoneyCount;
						}
					}
					break;
				case EGameModeType.FreeForAll:
				case EGameModeType.KillingTram:
					{
						int personalScore = LeaderBoardManager.GetUserPersonalScore(Instance.UserId);
						GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] += personalScore <= 6 ? 1 : 4 * Mathf.FloorToInt(Mathf.Log(personalScore));

						UserData.Instance.SoftMoneyCount += GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit];
						UserData.Instance.HardMoneyCount += GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit];
					}
					break;
				case EGameModeType.Sandbox:
					{
						if (TutorialData.Instance.SandboxEvacCompleteRewards != null
							&& TutorialData.Instance.SandboxEvacCompleteRewards.Count > 0)
						{
							for (int i = 0; i < TutorialData.Instance.SandboxEvacCompleteRewards.Count; i++)
							{
								RewardItem rewardItem = TutorialData.Instance.SandboxEvacCompleteRewards[i];
								ERewardType rewardType = rewardItem.rewardType;

								switch (rewardType)
								{
									case ERewardType.MONEY:
										EMoneyType entityType = (EMoneyType)rewardItem.rewardEntityType;
										switch (entityType)
										{
											case EMoneyType.SOFT:
												GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] += (int)rewardItem.rewardEntityCount;
												break;
											case EMoneyType.HARD:
												GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] += (int)rewardItem.rewardEntityCount;
												break;
										}
										break;
								}
							}
						}

						UserData.Instance.SoftMoneyCount += GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit];
						UserData.Instance.HardMoneyCount += GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit];
					}
					break;
			}

			StatisticsManager.Instance.TrackEvent("GameRoundSoftMoney", GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit], StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
			StatisticsManager.Instance.TrackEvent("GameRoundHardMoney", GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit], StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
			StatisticsManager.Instance.TrackEvent("GameRoundEXP", GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.ExperienceProfit], StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}

		if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll)
		{
			StatisticsManager.Instance.TrackEvent("FFAGameOver", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
		{
			StatisticsManager.Instance.TrackEvent("TDMGameOver", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}
		else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
		{
			StatisticsManager.Instance.TrackEvent("KINGGameOver", null, StatisticFlags.ALL & ~(StatisticFlags.GoogleEventEssential));
		}

        StopGameByLogic();
        RemoveAllEventListners();
        SmartFoxConnection.Disconnect();

        MessageSystem.SendValueMessage(new OnGameEndedMessage
        {
            type = GameStatisticsData.Instance.LastGameMode
        });
    }

	/// <summary>
	/// The user's team wins only by beating the best other team. maxScore starts at 0, so with no
	/// other teams a positive score wins and 0 draws. Example: 10 against 8 and 12 is a Lose; 10
	/// against 8 and 10 is a Draw.
	/// </summary>
	private EGameResultType CheckTDMGameResult()
	{
		int currentUserTeamId = Instance.UsersManager.GetUserTeamId(UserId);
		int currentUserTeamScore = LeaderBoardManager.GetTeamRoundScore(currentUserTeamId);

		int maxScore = 0;
		if (Instance.LeaderBoardManager.TeamsIds != null && Instance.LeaderBoardManager.TeamsIds.Count > 0)
		{
			for (int i = 0; i < Instance.LeaderBoardManager.TeamsIds.Count; i++)
			{
				int teamId = Instance.LeaderBoardManager.TeamsIds[i];
				if (teamId != currentUserTeamId)
				{
					int score = LeaderBoardManager.GetTeamRoundScore(teamId);
					if (maxScore < score)
					{
						maxScore = score;
					}
				}
			}
		}

		if (currentUserTeamScore > maxScore)
		{
			return EGameResultType.Win;
		}
		if (currentUserTeamScore < maxScore)
		{
			return EGameResultType.Lose;
		}
		return EGameResultType.Draw;
	}

	/// <summary>
	/// Only first place wins. Any other position, including a user who is not found, loses.
	/// </summary>
	private EGameResultType CheckFFAGameResult()
	{
		int currentUserPosition = Instance.LeaderBoardManager.GetUserLeaderBoardPosition(UserId);
		return currentUserPosition == 1 ? EGameResultType.Win : EGameResultType.Lose;
	}

	/// <summary>
	/// Uses the same rule as the FFA check.
	/// </summary>
	private EGameResultType CheckKINGGameResult()
	{
		int currentUserPosition = Instance.LeaderBoardManager.GetUserLeaderBoardPosition(UserId);
		return currentUserPosition == 1 ? EGameResultType.Win : EGameResultType.Lose;
	}

	/// <summary>
	/// Applies the match setup from the server, then marks the client ready. It resets the round
	/// timer, flags and statistics, and reads UserId, which CachedUserPlayerController needs. It
	/// configures camera, world and effects, throttle rates, round times, lag bands, users, teams,
	/// leaderboard, tasks and lag monitoring, and starts the connection test. ReadyGame runs last,
	/// after everything above is in place.
	/// </summary>
	private void HandleInitSFSResponse(SFSObject response)
	{
		roundTimer = null;

		RoundTimeSeconds = 0f;
		RoundHurryTimeSeconds = 0f;
		RoundInterruptedByUser = false;

		GameStatisticsData.Instance.ClearRoundStatistics();
		GameStatisticsData.Instance.ClearLifeStatistics();

		// The start boost weapon was already sent with the init request, so it is cleared for
		// later revives.
		WeaponData.Instance.StartBoostWeaponType = EWeaponType.None;

        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox)
        {
            StatisticsManager.Instance.TrackEvent("SandboxIsLaunched");
        }

		if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training)
		{
			StatisticsManager.Instance.TrackEvent("TrainingIsLaunched");
		}
		
        UserId = SmartFoxConnection.GetMyUserId();

		cameraController.SetupWithSFSObject(response);
		worldController.SetupWithSFSObject(response);
		fxManager.Setup();

		// A server value below 1e-5 keeps the current setting; for example, aimSendingMaxRate 0.1
		// replaces the default 0.05.
		float value = response.GetFloat("aimSendingMaxRate");
		aimSendingRate = value < 1e-5 ? aimSendingRate : value;

		value = response.GetFloat("dirAimMinDelta");
		directionAimEpsilon = value < 1e-5 ? directionAimEpsilon : value;

		value = response.GetFloat("moveSendingMaxRate");
		moveSendingRate = value < 1e-5 ? moveSendingRate : value;

		value = response.GetFloat("dirMoveMinDelta");
		directionMoveEpsilon = value < 1e-5 ? directionMoveEpsilon : value;

		// Times arrive in milliseconds, so a roundTime of 120000 becomes 120 seconds. Without
		// roundTimeLeft, the countdown waits for a StartTimer response. Without both round keys,
		// the round counts as infinite.
		if (response.ContainsKey("roundTime")
            && response.ContainsKey("roundHurryTime"))
        {
			RoundTimeSeconds = response.GetInt("roundTime") / 1000.0f;
			RoundHurryTimeSeconds = response.GetInt("roundHurryTime") / 1000.0f;

			if (response.ContainsKey("roundTimeLeft"))
			{
				float roundTimeSecondsLeft = response.GetInt("roundTimeLeft") / 1000.0f;
				roundTimer = new Timer(roundTimeSecondsLeft, Timer.ETimerState.Runned);
			}
		}

		// Only the keys of netStatuses are used, as integer thresholds; int.Parse throws on a
		// non-numeric key. They are sorted ascending for GetLagIndicatorRangeIndex. Without this
		// object, the previous thresholds stay.
		if (response.ContainsKey("netStatuses"))
		{
			ISFSObject netStatusesSFSObject = response.GetSFSObject("netStatuses");
			if (netStatusesSFSObject != null)
			{
				var keyStrings = netStatusesSFSObject.GetKeys();
				lagIndicatorRanges.Clear();
				for (int i = 0; i < keyStrings.Length; i++)
				{
					string keyStr = keyStrings[i];
					int key = int.Parse(keyStr);
					lagIndicatorRanges.Add(key);
				}
				lagIndicatorRanges.Sort();
			}
		}

		// The user list and the team ids are optional; null is passed when either is absent.
		SFSArray usersSFSArray = null;
		if (response.ContainsKey("ul"))
		{
			usersSFSArray = (SFSArray)response.GetSFSArray("ul");
		}
		int[] teamIds = null;
		if (response.ContainsKey("tids"))
		{
			teamIds = response.GetIntArray("tids");
		}
		UsersManager.Init(usersSFSArray, teamIds);

		LeaderBoardManager.Init(null, null);

		if (TasksManager.Tasks != null)
		{
			TasksManager.Tasks.Clear();
		}
		if (response.ContainsKey("tasks"))
		{
			TasksManager.SetupTasks(response);
		}
		
		// Non-positive values fall back to a 4-second period and a queue of 10.
		lagMonitorPeriodSeconds = response.GetInt("lmp");
		if(lagMonitorPeriodSeconds <= 0)
		{
			lagMonitorPeriodSeconds = 4;
		}
		lagMonitorQueueSize = response.GetInt("lmq");
		if(lagMonitorQueueSize <= 0)
		{
			lagMonitorQueueSize = 10;
		}
		SmartFoxConnection.EnableLagMonitor(lagMonitorPeriodSeconds, lagMonitorQueueSize);

		StartConnectionTest(UserId);

		ReadyGame();
	}

    /// <summary>
    /// Forwards the king's user id to listeners.
    /// </summary>
    private void HandleKingAppearSFSResponse(SFSObject response)
    {
        int kingUid = response.GetInt("u");

        MessageSystem.SendValueMessage(new OnKingAppearMessage
        {
            kingUid = kingUid
        });
    }

    private void HandleKingDeathSFSResponse(SFSObject response)
    {
        int killerUid = response.GetInt("k");

        MessageSystem.SendValueMessage(new OnKingDeathMessage
        {
            killerUid = killerUid
        });
    }

	/// <summary>
	/// Applies a custom variable update to a world MMO item. Each variable whose stored timestamp
	/// is newer than this response's "ts" is dropped. Example: a variable last applied at 105 is
	/// removed from a response stamped 100, while one stamped 110 is applied and stores 110; equal
	/// stamps apply. Items unknown to the world are skipped entirely.
	/// </summary>
	private void HandleMMOItemVarsUpdateSFSResponse(SFSObject response)
	{
		int id = response.GetInt("id");
		GameWorldObjectController gameWorldMMOItemController = null;
		if (worldController.MMOItemGameWorldObjects.TryGetValue(id, out gameWorldMMOItemController))
		{
			double _ts = response.GetDouble("ts");
			Dictionary<string, double> _varsTs;
			if (!itemsVarsTimestamps.TryGetValue(id, out _varsTs))
			{
				_varsTs = new Dictionary<string, double>();
				itemsVarsTimestamps.Add(id, _varsTs);
			}

			foreach(string varName in response.GetKeys())
			{
				if (varName == "id" || varName == "id")
					continue;

				double _varTs;
				if (!_varsTs.TryGetValue(varName, out _varTs))
				{
					_varsTs.Add(varName, _ts);
				}
				else if (_varTs > _ts)
				{
					// Removing the stale key from the response keeps UpdateWithSFSObject from
					// writing an older value over a newer one.
					response.RemoveElement(varName);
					continue;
				}
				else
				{
					_varsTs[varName] = _ts;
				}
			}

			gameWorldMMOItemController.UpdateWithSFSObject(response);
		}
	}

	/// <summary>
	/// Either key, both or neither may be present; each key present sends its own achievement
	/// message.
	/// </summary>
	private void HandleMultiKillsSFSResponse(SFSObject response)
	{
		if (response.ContainsKey("ck"))
		{
			int comboKillsCount = response.GetInt("ck");
			MessageSystem.SendValueMessage(new OnAchievementComboCompletedMessage
			{
				comboKillsCount = comboKillsCount
			});
		}
		if (response.ContainsKey("ks"))
		{
			int killStrikeKillsCount = response.GetInt("ks");
			MessageSystem.SendValueMessage(new OnAchievementKillStrikeCompletedMessage
			{
				killStrikeKillsCount = killStrikeKillsCount
			});
		}
	}

	/// <summary>
	/// Handles only bonus pickups. The pickup's entityID names the money type and "c" gives the
	/// amount, which is added to both life and round profit. The life totals feed the per-minute
	/// rates in HandleDeathSFSResponse. The money message is sent even for a type other than soft
	/// or hard.
	/// </summary>
	private void HandleObjectPickUpSFSResponse(SFSObject response)
	{
		int mapId = response.GetInt("mid");

		PickupSFSMapObjectStaticData mapData = (PickupSFSMapObjectStaticData)worldController.MapObjectsSFSStaticData[mapId];

		if (mapData == null)
		{
			LogWraper.LogError("GameLogic: HandleObjectPickUpSFSResponse: object is null with mapID: " + mapId);
			return;
		}

		EPickupType pickupType = mapData.pickupType;

		switch (pickupType)
		{
			case EPickupType.BONUSES:
				{
					int amount = response.GetInt("c");

					EMoneyType moneyType = (EMoneyType)mapData.entityID;

					if (moneyType == EMoneyType.SOFT)
					{
						GameStatisticsData.Instance.LifeSoftMoneyProfit += amount;
						GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] += amount;
					}
					else if (moneyType == EMoneyType.HARD)
					{
						GameStatisticsData.Instance.LifeHardMoneyProfit += amount;
						GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] += amount;
					}

					MessageSystem.SendValueMessage(new OnMoneyUpdatedMessage
					{
						type = moneyType,
						amount = amount
					});
				}
				break;
		}
	}
	
	/// <summary>
	/// Marks a player evacuated and invulnerable once; repeats are ignored. For the user in Sandbox
	/// or Training it completes the evacuation task and the tutorial stage. For the user in any
	/// mode it leaves the game.
	/// </summary>
	private void HandlePlayerEvacuateSFSResponse(SFSObject response)
	{
		int uid = response.GetInt("uid");

		PlayerController playerController = worldController.GetPlayerController(uid);
		if (playerController != null && !playerController.isEvacuated)
		{
			playerController.isEvacuated = true;
			playerController.isInvulnerable = true;
			
			if (playerController.isMe)
			{
				if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox)
				{
					TasksManager.UpdateTaskProgress(ETaskType.Evacuate, 1);
					TutorialData.Instance.IsSandboxCompleted = true;
					StatisticsManager.Instance.TrackEvent("SandboxIsCompleted");
				}

				if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training)
				{
					TasksManager.UpdateTaskProgress(ETaskType.Evacuate, 1);
					TutorialData.Instance.IsTrainingGameCompleted = true;
					StatisticsManager.Instance.TrackEvent("TrainingIsCompleted");
				}
				
				SmartFoxConnection.LeaveGame();
			    
			}
		}
	}

	/// <summary>
	/// Names the killed player from the user records by "uid", or else from "un". With no name the
	/// kill is still tracked, but no message is sent.
	/// </summary>
	private void HandlePlayerKillSFSResponse(SFSObject response)
	{
		StatisticsManager.Instance.TrackEvent("KillPlayer");
		StatisticsManager.Instance.TrackAutoCounterEvent("TimesPlayerKilled", StatisticsCounterEventsSettings.GlobalPFrags);

		string nickname = string.Empty;

		if (response.ContainsKey("uid"))
		{
			int killedUserId = response.GetInt("uid");

			GameUserRecord userRecord = UsersManager.GetUserRecord(killedUserId);
			if (userRecord != null)
			{
				nickname = userRecord.nickname;
			}
			else
			{
				LogWraper.LogError("ERROR: GameLogic: usersListData does not contain killedUserId = " + killedUserId);
			}
		}
		if (string.IsNullOrEmpty(nickname) && response.ContainsKey("un"))
		{
			nickname = response.GetUtfString("un");
		}

		if (!string.IsNullOrEmpty(nickname))
		{
			MessageSystem.SendValueMessage(new OnKilledPlayerMessage
			{
				nickname = nickname
			});
		}
	}

	/// <summary>
	/// Clears the boost weapon after a revive, as the Init response does.
	/// </summary>
	private void HandleReviveSFSResponse(SFSObject response)
	{
		WeaponData.Instance.StartBoostWeaponType = EWeaponType.None;
	}

    /// <summary>
    /// Replaces any countdown with one of the given milliseconds; for example, 90000 becomes 90
    /// seconds.
    /// </summary>
    private void HandleRoundTimerStartSFSResponse(SFSObject response)
    {
        float roundTimeSecondsLeft = response.GetInt("roundTimeLeft") / 1000.0f;
        roundTimer = new Timer(roundTimeSecondsLeft, Timer.ETimerState.Runned);
        
        MessageSystem.SendValueMessage(new OnRoundStartedMessage());
    }

    /// <summary>
    /// Uses the weapon's own shot cooldown unless the server sends "t". It runs only in Gaming,
    /// where the user's controller exists.
    /// </summary>
    private void HandleShootSFSResponse(SFSObject response)
	{
        int cooldown = CachedUserPlayerController.CurrentWeaponController.ShootCooldown;
		if (response.ContainsKey("t"))
		{
			cooldown = response.GetInt("t");
		}
		CachedUserPlayerController.CooldownWeapon(cooldown);
	}

	private void HandleTaskProgressUpdateSFSResponse(SFSObject response)
	{
		ETaskType taskType = (ETaskType)response.GetInt("id");
		int progress = response.GetInt("v");
		TasksManager.UpdateTaskProgress(taskType, progress);
	}

	/// <summary>
	/// Allowed before Gaming. A boost for the user that arrives before the user's controller exists
	/// is queued for StartGameCoroutine, while a boost for any other missing player is dropped.
	/// </summary>
	private void HandleUserBoostSFSResponse(SFSObject response)
	{
		int uid = response.GetInt("uid");
		int countDownMilliseconds = response.GetInt("t");

		HumanPlayerController playerController = worldController.GetPlayerController(uid) as HumanPlayerController;
		if (playerController != null)
		{
			playerController.Boost(countDownMilliseconds);
		}
        else if(uid == UserId)
        {
            onStartDeferredActions.Enqueue(() =>
            {
                CachedUserPlayerController.Boost(countDownMilliseconds);
            });
        }
	}

	/// <summary>
	/// Reload counterpart of HandleShootSFSResponse, defaulting to the weapon's ReloadCooldown.
	/// </summary>
	private void HandleWeaponReloadSFSResponse(SFSObject response)
	{
		int cooldown = CachedUserPlayerController.CurrentWeaponController.ReloadCooldown;
		if (response.ContainsKey("t"))
		{
			cooldown = response.GetInt("t");
		}
		CachedUserPlayerController.CooldownWeapon(cooldown);
	}
}
