/*
 * Drives the settings screen: on enable it hides the money, stats and tutorial overlays and fills
 * each button's title and icon from the current audio, battery-saving, haptic and Facebook state.
 * It then hides the iCloud button, and the haptic button on devices without impact feedback, and
 * lays the grid out again. Click handlers flip one setting, log an analytics event for some of
 * them, and redraw only their own control by reading the state back. Facebook login and logout
 * results arrive through SocialManager delegates. A successful login links the account over REST,
 * and a clash with an existing account opens a chooser whose button index decides the next step.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;
using TELBEVEX.Network;

public class SettingsUIManager  : ScreenUIManager 
{
    [SerializeField]
    protected UIGridExt buttonsGrid;
    [SerializeField]
    protected UIButtonExt sfxMuteButton;
    [SerializeField]
    protected UIButtonExt musicMuteButton;
    [SerializeField]
    protected UIButtonExt fbButton;
    [SerializeField]
    protected UIButtonExt icloudButton;
    [SerializeField]
    protected UIButtonExt restorePurchasesButton;
    [SerializeField]
    protected UIButtonExt saveBatteryButton;
    [SerializeField]
    protected UILabel saveBatteryTitleUILabel;
    [SerializeField]
    protected UIButtonExt hapticFeedbackButton;
    [SerializeField]
    protected UISprite saveBatteryUISprite;
    [SerializeField]
    protected UILabel facebookButtonIcnLabel;
    [SerializeField]
    protected UILabel hapticFeedbackButtonIcnLabel;
    [SerializeField]
    protected UILabel icloudButtonIcnLabel;
    [SerializeField]
    protected UIButtonExt backButton;
    [SerializeField]
    protected UILabel versionNumberLabel;
    [SerializeField]
    protected UIScrollView buttonsUIScrollView;
    
    /// <summary>
    /// Set to false here and not read or written anywhere else in this class.
    /// </summary>
    private bool iCloudLogined = false;
    /// <summary>
    /// Runs each time the screen is enabled, so every label is rebuilt from the live settings
    /// rather than from what was shown last time.
    /// </summary>
    protected override void DoOnEnable()
    {
        // These overlays belong to other screens; the settings screen is shown without them.
        MoneyModalWindowUIManager.Instance.Hide();
        UserStatsModalWindowUIManager.Instance.Hide();
        TutorialUIManager.Instance.Hide();
        
        base.DoOnEnable();
        // With hideInactive set, buttons switched off below take no slot, so Reposition at the end
        // closes the gaps they would leave.
        buttonsGrid.hideInactive = true;
        
        sfxMuteButton.InitializeWidgetWithTitleAndIconSafely(new KeyValuePair<string, string>(GetSfxMuteButtonTitleString(), GetSfxMuteButtonIcnSpriteName()));
        musicMuteButton.InitializeWidgetWithTitleAndIconSafely(new KeyValuePair<string, string>(GetMusicMuteButtonTitleString(), GetMusicMuteButtonIcnSpriteName()));
        restorePurchasesButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Settings_RestorePurchasesButtonTitle));
        
        saveBatteryButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Settings_SaveBatteryButtonTitle));
        hapticFeedbackButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Settings_HapticFeedbackButtonTitle));
        
        // Produces the localized title followed by a space and the build version.
        versionNumberLabel.text = string.Format("{0} {1}", GameStrings.GetLocalizedString(GameStrings.Settings_VersionNumberTitle), CustomBuildPipelineSettings.BuildVersion);

        // The haptic button is only kept on devices that report impact feedback; elsewhere it is
        // switched off before the grid is repositioned.
        if (!OSInfo.IsCurrentDeviceHasImpactFeedback)
        {
            NGUITools.SetActive(hapticFeedbackButton.gameObject, false);    
        }
        
        SetupSaveBatteryBtnTitle();
        UpdateHaptickFeedbackButton();
        // The iCloud button is switched off every time, whatever the device.
        NGUITools.SetActive(icloudButton.gameObject, false);
        UpdateFbButton();
        // Reposition and ResetPosition must come after all SetActive calls above, otherwise the
        // layout and scroll start would still count the hidden buttons.
        buttonsGrid.Reposition();
        buttonsUIScrollView.ResetPosition();

        backButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Back));
    }

    /// <summary>
    /// Facebook results come back asynchronously through these delegates. Each += here is matched
    /// by a -= in RemoveAllEventListeners, so a closed screen does not keep receiving callbacks.
    /// </summary>
    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();

        SocialManager.Instance.onLoginDelegates += OnSocialLogin;
        SocialManager.Instance.onLogoutDelegates += OnSocialLogout;
    }

    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        
        SocialManager.Instance.onLoginDelegates -= OnSocialLogin;
        SocialManager.Instance.onLogoutDelegates -= OnSocialLogout;
    }

    /// <summary>
    /// Toggles battery saving. Turning it off applies the high-performance setup and turning it on
    /// applies the weak-device setup; the saved flag is written after the setup call, and the label
    /// is then redrawn from the new flag.
    /// </summary>
    public void OnSaveBatteryClick()
    {
        if (SettingsData.Instance.BatteryEconomyOn)
        {
            SetupHighPerformanceDeviceSettings();
            SettingsData.Instance.BatteryEconomyOn = false;
        }
        else
        {
            SetupWeakDeviceSettings();
            SettingsData.Instance.BatteryEconomyOn = true;
        }
        SetupSaveBatteryBtnTitle();
    }

    public void OnBackButton()
    {
        ScreensManager.Instance.PopScreen();
    }

    /// <summary>
    /// Reads BatteryEconomyOn at call time, so it must run after the flag has been changed.
    /// </summary>
    private void SetupSaveBatteryBtnTitle()
    {
        saveBatteryTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(SettingsData.Instance.BatteryEconomyOn ? GameStrings.Settings_SaveBatteryOnButtonTitle : GameStrings.Settings_SaveBatteryOffButtonTitle));
    }

    /// <summary>
    /// These four getters read AudioManager directly each time they are called, so a button redrawn
    /// after MuteSfx or MuteMusic shows the new state.
    /// </summary>
    private string GetSfxMuteButtonTitleString()
    {
        return GameStrings.GetLocalizedString(AudioManager.IsMuteSFX ? GameStrings.Settings_MuteSfxOnButtonTitle : GameStrings.Settings_MuteSfxOffButtonTitle);
    }
    
    private string GetSfxMuteButtonIcnSpriteName()
    {
        return AudioManager.IsMuteSFX ? ResourcesStrings.MuteSfxOnIcnSpriteName : ResourcesStrings.MuteSfxOffIcnSpriteName;
    }

    private string GetMusicMuteButtonTitleString()
    {
        return GameStrings.GetLocalizedString(AudioManager.IsMuteMusic ? GameStrings.Settings_MuteMusicOnButtonTitle : GameStrings.Settings_MuteMusicOffButtonTitle);
    }

    private string GetMusicMuteButtonIcnSpriteName()
    {
        return AudioManager.IsMuteMusic ? ResourcesStrings.MuteMusicOnIcnSpriteName : ResourcesStrings.MuteMusicOffIcnSpriteName;
    }
    
    /// <summary>
    /// Chooses between the logout and the connect strings for both the icon label and the title,
    /// based on whether SocialManager currently reports a Facebook login.
    /// </summary>
    private void UpdateFbButton()
    {
        if (SocialManager.IsLoggedIn(ESocialTarget.Facebook))
        {
            facebookButtonIcnLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Settings_LogoutFromFbButtonIcn));
            fbButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Settings_LogoutFromFbButtonTitle));
        }
        else
        {
            facebookButtonIcnLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Settings_ConnectToFbButtonIcn));
            fbButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Settings_ConnectToFbButtonTitle));
        }
    }

    /// <summary>
    /// The target state is the inverse of the current one, and the analytics event is named after
    /// that target. For example, pressing while unmuted logs SfxMuteOnButtonPress and then mutes.
    /// </summary>
    public void OnSfxMuteButton()
    {
        bool muteSfx = !AudioManager.IsMuteSFX;
        if(muteSfx)
        {
            StatisticsManager.Instance.TrackEvent("SfxMuteOnButtonPress");
        }
        else
        {
            StatisticsManager.Instance.TrackEvent("SfxMuteOffButtonPress");
        }
        
        AudioManager.MuteSfx(muteSfx);
        // Redrawn after MuteSfx so the getters see the updated mute state.
        sfxMuteButton.InitializeWidgetWithTitleAndIconSafely(new KeyValuePair<string, string>(GetSfxMuteButtonTitleString(), GetSfxMuteButtonIcnSpriteName()));
    }

    public void OnMusicMuteButton()
    {
        bool muteMusic = !AudioManager.IsMuteMusic;
        if (muteMusic)
        {
            StatisticsManager.Instance.TrackEvent("MusicMuteOnButtonPress");
        }
        else
        {
            StatisticsManager.Instance.TrackEvent("MusicMuteOffButtonPress");
        }
        
        AudioManager.MuteMusic(muteMusic);
        musicMuteButton.InitializeWidgetWithTitleAndIconSafely(new KeyValuePair<string, string>(GetMusicMuteButtonTitleString(), GetMusicMuteButtonIcnSpriteName()));
    }

    /// <summary>
    /// The loading indicator shown here is hidden by OnSocialLogin on the login path. On the logout
    /// path, OnSocialLogout shows it again and hides it in the RestLogIn callback.
    /// </summary>
    public void OnFbButton()
    {
        UILoadingIndicatorFactory.Show();
        if (SocialManager.IsLoggedIn(ESocialTarget.Facebook))
        {
            SocialManager.Logout(ESocialTarget.Facebook);
        }
        else
        {
            // Only connecting is tracked; logging out records no event.
            StatisticsManager.Instance.TrackEvent("ConnectToFacebookButtonPress");
            SocialManager.Login(ESocialTarget.Facebook);
        }
    }

    /// <summary>
    /// Restores purchases and then saves PlayerPrefs.
    /// </summary>
    public void OnRestorePurchasesButton()
    {
        StatisticsManager.Instance.TrackEvent("RestorePurchasesButtonPress");
        InAppPurchasesManager.RestorePurchases();
        PlayerPrefsManager.Save();
    }

    public void OnSaveBatteryButton()
    {
        InAppPurchasesManager.RestorePurchases();
    }
    
    /// <summary>
    /// Only Facebook logouts are handled. The user is logged in again over REST with a loading
    /// indicator that the callback hides, whether or not an error comes back. The button switches
    /// to its connect state straight away, without waiting for the REST reply.
    /// </summary>
    private void OnSocialLogout(ESocialTarget target)
    {
        if (target == ESocialTarget.Facebook)
        {
            UILoadingIndicatorFactory.Show();
            UserData.Instance.RestLogIn(this, true, (error) =>
            {
                UILoadingIndicatorFactory.Hide();
            });
            UpdateFbButton();
        }
    }

    /// <summary>
    /// Only Facebook results are handled. A login counts as successful only when there is no error
    /// message and SocialManager also reports being logged in; anything else shows a generic
    /// connection error alert.
    /// </summary>
    private void OnSocialLogin(string errorMessage, ESocialTarget target)
    {
        if (target == ESocialTarget.Facebook)
        {
            UILoadingIndicatorFactory.Hide();
            if (string.IsNullOrEmpty(errorMessage) && SocialManager.IsLoggedIn(ESocialTarget.Facebook))
            {
                StatisticsManager.Instance.TrackEvent("FacebookLoginSuccess");
                ConnectFBRest();
                UpdateFbButton();
            }
            else
            {
                var title = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
                var message = GameStrings.GetLocalizedString(GameStrings.FB_ConnectErrorAV_Message);
                var button = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

                UIMessageAlertViewController.ShowTextButtonsAlert(title, message, button);
            }
        }
    }

    /// <summary>
    /// Links the Facebook user id to the game account over REST, with false as the second argument.
    /// Only the FacebookIDAlreadyExistsError code leads to further UI; any other reply just hides
    /// the loading indicator.
    /// </summary>
    private void ConnectFBRest()
    {
        UILoadingIndicatorFactory.Show();
        RestAPICore.ConnectFBAccount(SocialManager.GetUserId(ESocialTarget.Facebook), false, this, (accountResponce, errorAccountResponce) =>
        {
            UILoadingIndicatorFactory.Hide();
            // On this error the response still carries the existing account's experience, nickname
            // and level, which the message below compares with the local user.
            if (errorAccountResponce != null && errorAccountResponce.code == (long)ERestErrorCodes.FacebookIDAlreadyExistsError)
            {
                var title = GameStrings.GetLocalizedString(GameStrings.Setting_FacebookExistingAccountTitle);
                var message = string.Format(GameStrings.GetLocalizedString(GameStrings.Setting_FacebookExistingAccountMessage),
                    accountResponce.experience,
                    UserData.Instance.Experience,
                    accountResponce.nickname,
                    UserData.Instance.Nickname);

                var title2 = GameStrings.GetLocalizedString(GameStrings.Setting_FacebookExistingSelectTitle);
                var cancel = GameStrings.GetLocalizedString(GameStrings.Common_Cancel);

                var lvlFb = string.Format(GameStrings.GetLocalizedString(GameStrings.Setting_FacebookExistingPopupLvlString), accountResponce.level);
                var lvl = string.Format(GameStrings.GetLocalizedString(GameStrings.Setting_FacebookExistingPopupLvlString), UserData.Instance.Level);

                // The three buttons map to indices 0, 1 and 2, which OnFBExistAccountAllertClick
                // handles. The callback is named by string on this gameObject, so renaming that
                // method would silently stop the chooser from reaching it.
                UISelectAccountAlertView.ShowAlert(title, message, accountResponce.nickname, UserData.Instance.Nickname, lvlFb, lvl, new[]{title2, title2, cancel}, gameObject, "OnFBExistAccountAllertClick");
            }    
        });
    }

    /// <summary>
    /// Index 0 logs in again over REST. Index 1 repeats ConnectFBAccount with true as the second
    /// argument instead of false. Index 2 cancels by logging out of Facebook, which then runs
    /// OnSocialLogout. Any other index does nothing.
    /// </summary>
    private void OnFBExistAccountAllertClick(int pressedButtonIndex)
    {
        if (pressedButtonIndex == 0)
        {
            UILoadingIndicatorFactory.Show();
            UserData.Instance.RestLogIn(this, true, (error) =>
            {
                UILoadingIndicatorFactory.Hide();
            });
        }
        else if (pressedButtonIndex == 1)
        {
            UILoadingIndicatorFactory.Show();
            RestAPICore.ConnectFBAccount(SocialManager.GetUserId(ESocialTarget.Facebook), true, this, (accountResponce, errorAccountResponce) =>
            {
                UILoadingIndicatorFactory.Hide();
            });
        }
        else if (pressedButtonIndex == 2)
        {
            UILoadingIndicatorFactory.Show();
            SocialManager.Logout(ESocialTarget.Facebook);
        }
    }

    /// <summary>
    /// Shows the on or off icon text based on the saved haptic state.
    /// </summary>
    public void UpdateHaptickFeedbackButton()
    {
        var enableStateIcn = SettingsData.Instance.HapticFeedbackState ? GameStrings.Settings_HapticFeedbackIcnOn : GameStrings.Settings_HapticFeedbackIcnOff;
        hapticFeedbackButtonIcnLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(enableStateIcn));
    }

    /// <summary>
    /// The state is flipped first, so the medium shake plays only when haptics have just been
    /// switched on, as a sample of the new setting.
    /// </summary>
    public void OnHaptickFeedbackClick()
    {
        SettingsData.Instance.HapticFeedbackState = !SettingsData.Instance.HapticFeedbackState;
        if (SettingsData.Instance.HapticFeedbackState)
        {
            ShakeManager.StartMediumShake();
        }
        UpdateHaptickFeedbackButton();
    }
}
