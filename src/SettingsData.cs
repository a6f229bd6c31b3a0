/*
 * Device and app settings. Battery saving and haptics are read and written straight through
 * PlayerPrefsManager. Frame rate and screen sleep are set on Init and on pause, and a backend call
 * can switch Mixpanel statistics on.
 */
using UnityEngine;
using TELBEVEX.Network;

public class SettingsData : IUserData
{
    bool isInitDone = false; 
    bool allowNotifications = false;

    #region Static Methods
    public static SettingsData Instance
    {
        // Returns null while UserData.Instance evaluates false.
        get { return UserData.Instance ? UserData.Instance.settingsData : null;   }
    }

    #endregion

    public bool BatteryEconomyStateInited
    {
        // True once BatteryEconomyOn has been set, which tells a saved "off" apart from never
        // chosen.
        get { return PlayerPrefsManager.HasKey("SaveBattery"); }
    }

    public bool BatteryEconomyOn
    {
        set { PlayerPrefsManager.SetInt("SaveBattery", value ? 1 : 0); }
        get { return PlayerPrefsManager.GetInt("SaveBattery", 0) == 1;    }
    }

    public bool HapticFeedbackState
    {
        set { PlayerPrefsManager.SetInt("HapticFeedback", value ? 1 : 0); }
        // When nothing is saved, haptics default to on and battery saving to off.
        get { return PlayerPrefsManager.GetInt("HapticFeedback", 1) == 1; }
    }

    public bool AllowNotifications
    {
        set
        {
            allowNotifications = value;
            PlayerPrefsManager.SetInt("aln", allowNotifications ? 1 : 0);
        }
    }

    public bool HasAllowedNotifications
    {
        get
        {
            return true;
        }
    }


    public void GetBackEndSettings()
    {
        // Platforms other than iPhone and Android report OSXEditor to the backend.
        RuntimePlatform device = RuntimePlatform.OSXEditor;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            device = Application.platform;
        }

        RestAPICore.GetSettings(device, UserData.Instance, (settingsResponse, errorResponse) =>
        {
            if (errorResponse == null && settingsResponse != null)
            {
                // On an error or an empty response the Mixpanel state left by Init stays
                // unchanged.
                StatisticsManager.Instance.SetEnableStatistic(StatisticFlags.MIXPANEL, !settingsResponse.mixPanelOff);
            }
        });
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            // A paused app targets 30 fps; after resume, 60 returns after a 0.5 second delay.
            CoroutineExecuter.Perform(() =>
            {
                Application.targetFrameRate = 60;
            }, 0.5f);
        }

    }

    public void Init()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Only the first Init of this instance disables Mixpanel, so a later Init cannot undo what
        // GetBackEndSettings enabled.
        if (!isInitDone)
        {
            StatisticsManager.Instance.SetEnableStatistic(StatisticFlags.MIXPANEL, false);
        }

        isInitDone = true;
    }
}
