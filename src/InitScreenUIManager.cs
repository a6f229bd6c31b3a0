/*
 * Runs the first screen of the app. When it is enabled, it shows a loading indicator, initializes
 * several managers and chooses between battery-economy and high-performance settings. The rest of
 * startup runs through event callbacks: social init, then an optional Facebook login, then
 * OnRestoreSocialSessionCompleted, which starts user-data init. A successful user-data init opens
 * the main lobby.
 */
using UnityEngine;
using System;
using TELBEVEX.Network;

public class InitScreenUIManager: ScreenUIManager {
	
	// Use this for initialization
	protected override void DoAwake()
	{
		base.DoAwake();
		
		// This is just a test for creating user agent string
		OSUtils.UserAgent = "deviceModel = " + SystemInfo.deviceModel + " deviceName = " + SystemInfo.deviceName + " deviceType = " + SystemInfo.deviceType + " os = " + SystemInfo.operatingSystem; 
		SyvaNix.Common.LogWraper.LogArea = (int)CustomBuildPipelineSettings.LogArea;
	}
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();

        UILoadingIndicatorFactory.Show(true,true);
				
		PlayerPrefsManager.Init(String.Empty);
		StatisticsManager.Init();
		RequestEventHandler.Init();
		SocialManager.Init();
		NotificationsManager.Init();

        //Set previous battery economy state or default for detected device
        if ((!SettingsData.Instance.BatteryEconomyStateInited && OSInfo.IsCurrentDeviceWeak) || SettingsData.Instance.BatteryEconomyOn) {
            SetupWeakDeviceSettings();
            SettingsData.Instance.BatteryEconomyOn = true;
        }
        else {
            SetupHighPerformanceDeviceSettings();
            SettingsData.Instance.BatteryEconomyOn = false;
        }
	}

    private void OnSocialInit()
    {
        UserData.Instance.Init();        
	}

	private void OnUserDataInitCompleted(string error)
	{
		// If there is an error, nothing happens here, so the loading indicator stays up and no
		// screen is pushed.
		if(string.IsNullOrEmpty(error))
		{
            UILoadingIndicatorFactory.Hide();

			UserData.Instance.settingsData.GetBackEndSettings();
			ScreensManager.Instance.PushScreen("MainLobbyUI");
		}
	}

	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();

        SocialManager.Instance.onLoginDelegates += OnSocialLoginCompleted;
        SocialManager.Instance.onInitCompletedDelegates += OnSocialInitCompleted;
        UserData.Instance.OnInitCompleted += OnUserDataInitCompleted;
    }
	
	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();

        SocialManager.Instance.onLoginDelegates -= OnSocialLoginCompleted;
        SocialManager.Instance.onInitCompletedDelegates -= OnSocialInitCompleted;
        UserData.Instance.OnInitCompleted -= OnUserDataInitCompleted;

		// Also stops any REST requests registered to this object, so none stay pending once the
		// screen stops listening.
		RestAPICore.StopRequests(this);
	}

    private void OnSocialLoginCompleted(string error, ESocialTarget target)
    {
        if(!string.IsNullOrEmpty(error)) {
            string errorMessage = "ERROR: InitScreenUIManager: Failed to login SocialManager: " + error;
            SyvaNix.Common.LogWraper.LogError(errorMessage);            
        }

        // Success and failure both go on to the session-restore step, which decides whether to
        // show an alert first.
        OnRestoreSocialSessionCompleted(error);
    }

    private void OnSocialInitCompleted(string error, ESocialTarget target)
    {
        if(string.IsNullOrEmpty(error))
        {            
            // A successful init for any target other than Facebook ends here and does not start
            // user-data init.
            if(target == ESocialTarget.Facebook)
            {            
                // With a stored Facebook connection, a login is attempted and the flow resumes in
                // OnSocialLoginCompleted; without one, it continues with no error.
                if(SocialManager.IsConnectedTo(ESocialTarget.Facebook)) 
                {
                        SocialManager.Login(ESocialTarget.Facebook);
                }
                else
                {
                    OnRestoreSocialSessionCompleted(error);
                }
            }            
        }
        else
        {            
            OnRestoreSocialSessionCompleted(error);

            string errorMessage = "ERROR: InitScreenUIManager: Failed to init SocialManager: " + error;
            SyvaNix.Common.LogWraper.LogError(errorMessage);   
        }
    }

    private void OnRestoreSocialSessionCompleted(string error)
    {
        if(!string.IsNullOrEmpty(error))
        {            
            string alertTitle = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
            string alertMessage = GameStrings.GetLocalizedString(GameStrings.FB_ConnectErrorAV_Message);
            string alertContinueTitle = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

            // The alert receives this game object and the handler's name as a string, so renaming
            // OnRestoreSocialSessioErrorAlertView means changing this string too.
            UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle,alertMessage,alertContinueTitle,null, this.gameObject, "OnRestoreSocialSessioErrorAlertView", null, true, false);
        }
        else
        {
            OnSocialInit();
        }
    }

    /// <summary>
    /// Any button continues startup, so a failed social step never stops user-data init.
    /// </summary>
    private void OnRestoreSocialSessioErrorAlertView(int buttonIndex)
    {
        OnSocialInit();
    }

}
