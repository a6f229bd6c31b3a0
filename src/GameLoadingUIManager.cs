/*
 * Runs the loading screen's server connection as a fixed chain of steps: connect, log in,
 * initialize UDP, then send a JoinGame extension request whose response pushes the game screen.
 * Each step starts from the previous step's success handler, which also advances the progress bar
 * and sends a statistics event. One 10-second timeout coroutine is restarted at the connect, login
 * and join steps with an error naming that step. If it fires, or any step fails, OnConnectionError
 * logs and reports the error and picks an alert by its code. Event handlers are added and removed
 * in matching pairs as part of the screen's listener setup and teardown.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class GameLoadingUIManager : ScreenUIManager
{
	/// <summary>
	/// Filled both by a slow time-based fill and by smoothed jumps for each completed step; both
	/// write the same value, so their increments add up.
	/// </summary>
	[SerializeField]
	private UIProgressBar startGameProgressBar;
	
	#region Connection timeout timer
	
	/// <summary>
	/// Timeout state shared by the start method and the coroutine; only one timeout is pending at a
	/// time.
	/// </summary>
	private float connectionTimeoutTime;
	private Error connectionTimeOutError;
	private IEnumerator timeoutCoroutine;
	
	#endregion
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		
		// The game logic object is switched off while the connection is set up.
		NGUITools.SetActive(GameLogic.Instance.gameObject, false);
		
		string errorString;
		// The connection starts only if initialization succeeds; otherwise an error alert is shown
		// and neither the timeout nor the progress fill starts.
		if (SmartFoxConnection.Initialize(out errorString))
		{
			ConnectToSmartfox();
			
			MoneyModalWindowUIManager.Instance.Hide();
			UserStatsModalWindowUIManager.Instance.Hide();
			
			startGameProgressBar.value = 0;
			// Fills the bar over about 6 seconds, independent of server progress.
			StartCoroutine(ProgressBarAnimationCoroutine(6));
		}
		else
		{
			LogWraper.LogError("ERROR: GameLoadingUIManager: Failed to init SmartFoxConnection: " + errorString);
			
			string title = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
			string message = GameStrings.GetLocalizedString(GameStrings.SFS_InitErrorAV_Message);
			string button = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
			UIMessageAlertViewController.ShowTextButtonsAlert(title, message, button);
		}
	}
	
	#region Connecting
	
	private void ConnectToSmartfox()
	{
		Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
		statisticsEventParams.Add("devUI", DevUI.IsEnabled);
		// Reports with every statistics flag except one excluded target; each connection event
		// below uses the same mask.
		StatisticsManager.Instance.TrackEvent("CNSmartfoxStartConnect", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
		
		Error error = new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.ConnectionTimeOut, "CONNECTION_TIMEOUT");
		// The connect step gets 10 seconds; a later step restarts the timer with its own error,
		// replacing this one.
		StartConnectionTimeoutTimer(10f, error);
		SmartFoxConnection.Connect();
	}
	
	#endregion
	
	#region Progress bar
	
	private IEnumerator ProgressBarAnimationCoroutine(float time)
	{
		// With time 6 the loop adds deltaTime/6 each frame, so after 3 seconds the value is about
		// 0.5; it stops once the value passes 0.9999.
		while (startGameProgressBar.value <= 0.9999f)
		{
			startGameProgressBar.value += Time.deltaTime / time;
			yield return null;
		}
	}
	
	private void AddPercentToProgressBar(float percent)
	{
		// The input is clamped to 0..1, so a negative value adds nothing and the loop below never
		// runs.
		StartCoroutine(AddPercentToProgressBarSmoothly(Mathf.Clamp(percent, 0, 1)));
	}
	
	private IEnumerator AddPercentToProgressBarSmoothly(float percent)
	{
		float changeTime = 0.3f;
		float delta = 0;
		// Each frame adds the fraction deltaTime/0.3 of what is still left to add, so the steps
		// shrink. For 0.1 at a 1/60 s frame, the first step is about 0.0056 and about 0.0944
		// remains.
		while (percent > 0)
		{
			delta = (percent * Time.deltaTime) / changeTime;
			startGameProgressBar.value += delta;
			percent -= delta;
			yield return null;
		}
	}
	
	#endregion
	
	#region Connection timeout timer
	
	private void StartConnectionTimeoutTimer(float time, Error error)
	{
		// Stopping first keeps only one timeout pending; without it, an earlier step's timer could
		// still fire after that step had passed.
		StopConnectionTimeoutTimer();
		
		connectionTimeoutTime = time;
		connectionTimeOutError = error;
		
		timeoutCoroutine = ConnectionTimeoutTimerCoroutine();
		// The enumerator is kept so StopCoroutine can stop this exact instance.
		StartCoroutine(timeoutCoroutine);
	}
	
	private void StopConnectionTimeoutTimer()
	{
		if (timeoutCoroutine != null)
		{
			StopCoroutine(timeoutCoroutine);
			timeoutCoroutine = null;
		}
	}
	
	private IEnumerator ConnectionTimeoutTimerCoroutine()
	{
		// Reads the time and error stored when it started; StartConnectionTimeoutTimer overwrites
		// both before starting a new one.
		yield return new WaitForSeconds(connectionTimeoutTime);
		
		OnConnectionError(connectionTimeOutError);
	}
	
	#endregion
	
	#region Connection events
	
	private void OnConnectionError(Error error)
	{
		// A null error falls back to an Undefined error, so the statistics and alert branches
		// below always have a domain and code.
		if (error == null)
			error = new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.Undefined, "UNKNOWN_ERROR");
		
		Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
		statisticsEventParams.Add("errorDomain", error.domain);
		statisticsEventParams.Add("errorCode", error.code);
		statisticsEventParams.Add("devUI", DevUI.IsEnabled);
		StatisticsManager.Instance.TrackEvent("CNSmartfoxError", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
		
		// The timer is stopped before any alert, so a pending timeout cannot report a second error
		// after this one.
		StopConnectionTimeoutTimer();
		
		UILoadingIndicatorFactory.Hide();
		
		LogWraper.LogError(string.Format("ERROR: MainLobbyUIManager: OnConnectionError: domain:{0} code:{1} message:{2}", error.domain, error.code, error.message));
		
		// Only a bad app version skips the destroy helpers and offers an upgrade through
		// OnUpgradeAlertView. UDP init and no-internet errors get a titled alert through
		// DestroyConnectionAndAlertUser, and every other code goes to the maintenance alert.
		if (error.domain == (int)EErrorDomains.APPLICATION_LOGIC && error.code == (int)ESFSErrorCodes.BadAppVersion)
		{
			string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
			string message = GameStrings.GetLocalizedString(GameStrings.SFS_OldVersionErrorAV_Message);
			string button = GameStrings.GetLocalizedString(GameStrings.SFS_OldVersionErrorAV_ConfirmBtn);
				
			UIMessageAlertViewController.ShowTextButtonsAlert(title, message, button, null, gameObject, "OnUpgradeAlertView");
		}
		else if (error.domain == (int)EErrorDomains.APPLICATION_LOGIC && error.code == (int)ESFSErrorCodes.UdpInitFailed)
		{
			string title = GameStrings.GetLocalizedString(GameStrings.WarningAV_Title);
			string message = GameStrings.GetLocalizedString(GameStrings.SFS_InitUDPErrorAV_Message);
			string button = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
			DestroyConnectionAndAlertUser(title, message, button);
		}
		else if (error.domain == (int)EErrorDomains.APPLICATION_LOGIC && error.code == (int)ESFSErrorCodes.NoInternetConnection)
		{
			string title = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
			string message = GameStrings.GetLocalizedString(GameStrings.Connection_CreateError);
			string button = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
			DestroyConnectionAndAlertUser(title, message, button);
		}
		else
		{
			DestroyConnectionAndShowMaintenanceWorkAlert(error);
		}
	}
	
	/// <summary>
	/// Reached only from a successful JoinGame response; it stops the join timeout before switching
	/// to the game screen.
	/// </summary>
	private void OnConnectionEstabilished()
	{
		StopConnectionTimeoutTimer();
		
		ScreensManager.Instance.PushGameScreen();
	}
	
	private void OnUpgradeAlertView(int indexButton)
	{
		// Runs for any button index: it opens the upgrade link and reloads the scene.
		Application.OpenURL(GameConstants.UpgradeBuildURL);
		ScreensManager.Instance.ReloadScene();
	}
	
	#endregion
	
	#region Smartfox events

	private void OnSFSEventConnection(BaseEvent evt)
	{
		// A missing success key counts as failure here, unlike in the login handler.
		bool success = evt.Params.Contains("success") ? (bool)evt.Params["success"] : false;

		if (success)
		{
			AddPercentToProgressBar(0.1f);
			
			Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
			statisticsEventParams.Add("devUI", DevUI.IsEnabled);
			StatisticsManager.Instance.TrackEvent("CNSmartfoxConnected", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
			
			// This login timeout keeps running through the login and UDP init steps, because the
			// login handler does not restart it; the UDP init handler replaces it with the join
			// timeout.
			Error error = new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.LoginTimeOut, "LOGIN_TIMEOUT");
			StartConnectionTimeoutTimer(10f, error);
			// Login uses the current REST session's access and refresh tokens.
			SmartFoxConnection.Login(TELBEVEX.Network.RestAPICore.CurrentSession.AccessToken, TELBEVEX.Network.RestAPICore.CurrentSession.RefreshToken);
		}
		else
		{
			// Uses the error carried by the event if one can be read, and falls back to a generic
			// connection-failed error otherwise.
			Error error = SmartFoxConnection.ErrorFromEvent(evt)
				?? new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.ConnectionFailed, "CONNECTION_FAILED");
			OnConnectionError(error);
		}
	}
	
	public void OnSFSEventConnectionLost(BaseEvent evt)
	{
		Error error = SmartFoxConnection.ErrorFromEvent(evt)
			?? new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.ConnectionLost, "CONNECTION_LOST");
		OnConnectionError(error);
	}

	private void OnSFSEventLogin(BaseEvent evt)
	{
		// A missing success key counts as success here, so a login event without it moves on to
		// UDP init.
		bool success = evt.Params.Contains("success") ? (bool)evt.Params["success"] : true;

		if (success)
		{
			AddPercentToProgressBar(0.1f);
			
			Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
			statisticsEventParams.Add("devUI", DevUI.IsEnabled);
			StatisticsManager.Instance.TrackEvent("CNSmartfoxLogined", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
			
			SmartFoxConnection.InitUDP();
		}
		else
		{
			Error error = SmartFoxConnection.ErrorFromEvent(evt)
				?? new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.LoginFailed, "LOGIN_FAILED");
			OnConnectionError(error);
		}		
	}
	
	private void OnSFSEventLoginError(BaseEvent evt)
	{
		Error error = SmartFoxConnection.ErrorFromEvent(evt)
			?? new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.LoginFailed, "LOGIN_FAILED");
		OnConnectionError(error);
	}

	private void OnSFSEventUDPInit(BaseEvent evt)
	{
		bool success = evt.Params.Contains("success") ? (bool)evt.Params["success"] : false;
		bool noUDP = false;

		if (success || !noUDP)
		{
			AddPercentToProgressBar(0.1f);
			
			// The join step gets its own 10-second timeout, which replaces the login one.
			Error error = new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.JoinGameTimeOut, "JOIN_GAME_TIMEOUT");
			StartConnectionTimeoutTimer(10f, error);
			
			// The join request passes the current skin, the user level, false for the
			// create-new-mode argument and the last game mode.
			bool createNewGameMode = false;
			
			Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
			statisticsEventParams.Add("devUI", DevUI.IsEnabled);
			StatisticsManager.Instance.TrackEvent("CNSmartfoxUDPInited", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
			
			SmartFoxConnection.JoinGame(SkinData.Instance.CurrentSkin, UserData.Instance.Level, createNewGameMode, GameStatisticsData.Instance.LastGameMode);
		}
		else
		{
			Error error = SmartFoxConnection.ErrorFromEvent(evt)
				?? new Error((int)EErrorDomains.APPLICATION_LOGIC, 8, "UDP_INIT_FAILED");
			OnConnectionError(error);
		}
	}

	private void OnSFSEventExtensionResponse(BaseEvent evt)
	{
		// The casts expect cmd to be a string and params to be an SFSObject. Only the JoinGame
		// command is handled; any other command is ignored.
		string cmd = (string)evt.Params["cmd"];
		SFSObject param = (SFSObject)evt.Params["params"];

		if (cmd == "JoinGame")
		{
			// The presence of an error key means failure even if its text is empty; an empty or
			// null text is replaced with a fixed fallback message.
			if (param.ContainsKey("error"))
			{
				string errorString = param.GetUtfString("error");
				
				if (string.IsNullOrEmpty(errorString))
					errorString = "JOIN_GAME_FAILED";
				
				Error error = new Error((int)EErrorDomains.APPLICATION_LOGIC, (int)ESFSErrorCodes.JoinGameFailed, errorString);
				OnConnectionError(error);
			}
			else
			{
				// The final step gets a larger jump: together with the three 0.1 steps, the steps
				// add 0.6 on top of the time-based fill.
				AddPercentToProgressBar(0.3f);
				
				Dictionary<string, object> statisticsEventParams = new Dictionary<string, object>();
				statisticsEventParams.Add("devUI", DevUI.IsEnabled);
				StatisticsManager.Instance.TrackEvent("CNSmartfoxGameJoined", statisticsEventParams, StatisticFlags.ALL & ~StatisticFlags.AppsFlyer);
				
				OnConnectionEstabilished();
			}
		}
	}

	#endregion

	#region Unity events and API

	protected override void SetupAllEventListners()
	{
		// Each listener added here has a matching removal in RemoveAllEventListeners; a handler
		// added without one would stay registered on the connection.
		base.SetupAllEventListners();
		
		SmartFoxConnection.AddEventListener(SFSEvent.CONNECTION, OnSFSEventConnection);
		SmartFoxConnection.AddEventListener(SFSEvent.CONNECTION_LOST, OnSFSEventConnectionLost);
		SmartFoxConnection.AddEventListener(SFSEvent.LOGIN, OnSFSEventLogin);
		SmartFoxConnection.AddEventListener(SFSEvent.LOGIN_ERROR, OnSFSEventLoginError);
		SmartFoxConnection.AddEventListener(SFSEvent.UDP_INIT, OnSFSEventUDPInit);
		SmartFoxConnection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
	}
	
	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();
		
		SmartFoxConnection.RemoveEventListner(SFSEvent.CONNECTION, OnSFSEventConnection);
		SmartFoxConnection.RemoveEventListner(SFSEvent.CONNECTION_LOST, OnSFSEventConnectionLost);
		SmartFoxConnection.RemoveEventListner(SFSEvent.LOGIN, OnSFSEventLogin);
		SmartFoxConnection.RemoveEventListner(SFSEvent.LOGIN_ERROR, OnSFSEventLoginError);
		SmartFoxConnection.RemoveEventListner(SFSEvent.UDP_INIT, OnSFSEventUDPInit);
		SmartFoxConnection.RemoveEventListner(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
	}
	#endregion
}
