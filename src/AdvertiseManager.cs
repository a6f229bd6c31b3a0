/*
 * Wraps the MoPub plugin in a lazily created singleton that survives scene loads and loads and
 * shows interstitial, rewarded video and bottom banner ads. A caller requests an ad with a
 * TryToLoad method, waits for the loaded or not-loaded delegate, then calls the matching Show
 * method. The MoPubManager events wired in Initialize set the private flags, hide the shared
 * loading indicator and forward results to the public delegates. While an interstitial or rewarded
 * video is shown, music and sound effects are muted, and the saved mute state is restored when it
 * closes.
 */
using System;
using UnityEngine;
using Common = SyvaNix.Common;

/// <summary>
/// CULTURE INDEPENDED NOTICE: all debug log must be in english (Because detect localizations in a logs may be very hard)
///   but in-game messages and button captions for player must be Culture Dependent (eg with GameStrings.GetLocalizedString(GameStrings.Common_OpenStore) or "Open In Store")
/// </summary>
public class AdvertiseManager : MonoBehaviour
{
	public const string iSNEvent_RateApp = "RateApp";
	
	/// <summary>
	/// Backing field for Instance, created on first access and cleared in OnApplicationQuit.
	/// </summary>
	private static AdvertiseManager instance = null;
	
	/// <summary>
	/// Raised from onRewardedVideoFinished with the reward amount rounded up to a whole number and
	/// the reward's currency type as name.
	/// </summary>
	public delegate void OnRewardableVideoAdFinished(int amount, string name);
    public OnRewardableVideoAdFinished onRewardableVideoAdFinished = null;

    public  delegate void OnRewardableVideoAdClosed();

    public OnRewardableVideoAdClosed onRewardableVideoAdClosed = null;
	
	public delegate void OnRewardableVideoAdLoaded();

	public delegate void OnRewardableVideoAdNotLoaded();
	
	public OnRewardableVideoAdLoaded onRewardableVideoAdLoaded = null;
    /// <summary>
    /// Raised in two cases: when ShowRewardableVideoAd finds no loaded video, and when the video
    /// fails to load or to play.
    /// </summary>
    public OnRewardableVideoAdLoaded onRewardableVideoAdNotLoaded = null;

    public delegate void OnInterstitialAdClosed();

    public OnInterstitialAdClosed onInterstitialAdClosed = null;

    public delegate void OnInterstitialAdLoaded();

    public OnInterstitialAdLoaded onInterstitialAdLoaded = null;

    public delegate void OnInterstitialAdNotLoaded();

    /// <summary>
    /// Raised when ShowInterstitialAd finds nothing loaded or when the interstitial request fails.
    /// </summary>
    public OnInterstitialAdNotLoaded onInterstitialAdNotLoaded = null;

    public delegate void OnUserConfirmiSmartNewsReview();

    public OnUserConfirmiSmartNewsReview onUserConfirmiSmartNewsReview = null;

    public delegate void OnUserCloseiSmartNews();

    public OnUserCloseiSmartNews onUserCloseiSmartNews = null;

    public delegate void OniSmartNewsDidShow();

    public OniSmartNewsDidShow oniSmartNewsDidShow = null;

    private bool hasBottomBanner = false;
	// Private members
	private bool rewardableVideoAdLoaded = false;
	/// <summary>
	/// Starts true so no video counts as pending before the first show. ShowRewardableVideoAd sets
	/// it false and onRewardedVideoFinished sets it back when the reward arrives, so a video closed
	/// without a reward leaves it false.
	/// </summary>
	private bool rewardableVideoAdFinished = true;

    private bool interstitialAdLoaded = false;

    /// <summary>
    /// Mute states read just before an interstitial or video is shown and reapplied in its close
    /// callback. Both ad types share these two fields.
    /// </summary>
    private bool wasMutedMusic = false;
    private bool wasMutedSFX = false;

    /// <summary>
    /// Set in OnApplicationQuit so that Instance returns null instead of building a new GameObject
    /// while the app shuts down.
    /// </summary>
    private static bool isShuttingDown = false;

	public static AdvertiseManager Instance
	{
		get 
		{
			if(instance == null && isShuttingDown == false)
			{
				GameObject advertiseManagerGO = new GameObject("_AdvertiseManager"); //Creates GameObject for holding instance
				instance = advertiseManagerGO.AddComponent(typeof(AdvertiseManager)) as AdvertiseManager; //Add component AdvertiseManager
				DontDestroyOnLoad(advertiseManagerGO); //Set as don't destroy on load
				// Initialize runs only here, once for each created instance, so the MoPub handlers
				// are subscribed one time.
				instance.Initialize(); //Initialize any other data (after dontdestroyonload)
			}
			return instance;
		}
	}

	//Persistent Data
    // Ad Unit IDs
    private string bannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
    private string interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private string rewardedVideoAdUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID"; // note that the video adUnitID is different


	// Singleton enforcing functions
	public AdvertiseManager()
	{
	}

	/// <summary>
	/// Loads the plugins for each of the three ad unit ids and initializes rewarded video. It then
	/// subscribes the handlers below to MoPubManager's static events, which stay subscribed.
	/// </summary>
	private void Initialize() 
	{
        string[] adUnitsBanner = new string[] { bannerAdUnitId };
        string[] adUnitsInterstitial = new string[] { interstitialAdUnitId };
        string[] adUnitsVideo = new string[] { rewardedVideoAdUnitId };

        //pre load the support platform plugins
        MoPub.loadBannerPluginsForAdUnits(adUnitsBanner);
        MoPub.loadInterstitialPluginsForAdUnits(adUnitsInterstitial);
        MoPub.loadRewardedVideoPluginsForAdUnits(adUnitsVideo);

        // Initialize for Reward
        MoPub.initializeRewardedVideo();

        // interstitial ad events
        MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += onInterstitialFailedToLoad;
        MoPubManager.onInterstitialShownEvent += onInterstitialShown;
        MoPubManager.onInterstitialDismissedEvent += onInterstitialClosed;
        MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;

        // rewarded video ad events
        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoaded;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedToLoad;
        // A video that loaded but fails to play goes to the same handler as a load failure, so the
        // indicator is hidden and the not-loaded delegate fires.
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToLoad;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoShown;
        MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosed;
        MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoFinished;
        MoPubManager.onRewardedVideoLeavingApplicationEvent += onRewardedVideoClicked;

        // banner events
        MoPubManager.onAdLoadedEvent += onBannerShown;
        MoPubManager.onAdClickedEvent += onBannerClicked;

    }

    /// <summary>
    /// Destroys the singleton's GameObject at once in the editor and deferred in a player, then
    /// blocks re-creation through isShuttingDown.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (instance != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(instance.gameObject);
            }
            else
            {
                Destroy(instance.gameObject);
            }
            instance = null;
        }
        isShuttingDown = true;
    }

	# region Rewardable Video
	public bool RewardableVideoAdLoaded
	{
		get
		{
			return rewardableVideoAdLoaded;
		}
	}
	
	public void TryToLoadRewardableVideoAd()
	{
        string loadingMessage = GameStrings.GetLocalizedString(GameStrings.Common_AdLoading);
        // The indicator stays up until onRewardedVideoLoaded or onRewardedVideoFailedToLoad hides
        // it.
        UILoadingIndicatorFactory.Show(true, true, loadingMessage);


        MoPub.requestRewardedVideo(rewardedVideoAdUnitId);
    }

	public bool RewardableVideoAdFinished
	{
		get
		{
			return rewardableVideoAdFinished;
		}
	}

	public void ShowRewardableVideoAd()
	{
		// Shown before the check; it is hidden at once in the not-loaded branch, otherwise by
		// onRewardedVideoClosed.
		UILoadingIndicatorFactory.Show(true, true, null); // without message
		if (RewardableVideoAdLoaded)
		{
			rewardableVideoAdFinished = false;
			// Music state comes from IsSavedMuteMusic and the SFX state from IsMuteSFX, and each
			// is reapplied when the video closes.
			wasMutedMusic = AudioManager.IsSavedMuteMusic;
			AudioManager.MuteMusic(true);
			wasMutedSFX = AudioManager.IsMuteSFX;
			AudioManager.MuteSfx(true);
            MoPub.showRewardedVideo(rewardedVideoAdUnitId);
		}
		else
		{
			UILoadingIndicatorFactory.Hide();
			if (onRewardableVideoAdNotLoaded != null)
			{
				onRewardableVideoAdNotLoaded();
			}
		}
	}
	# endregion
    #region Interstitial Ad

    public bool InterstitialAdLoaded
    {
        get
        {
            return interstitialAdLoaded;
        }
    }

	public void TryToLoadInterstitialAd()
    {
        string loadingMessage = GameStrings.GetLocalizedString(GameStrings.Common_AdLoading);
        UILoadingIndicatorFactory.Show(true, true, loadingMessage);

        // Cleared before the request so ShowInterstitialAd refuses to show anything until
        // onInterstitialLoaded reports the new ad.
        interstitialAdLoaded = false;
        // The second argument passes an empty keyword string.
        MoPub.requestInterstitialAd(interstitialAdUnitId, String.Empty);
    }

	public void ShowInterstitialAd()
    {
        UILoadingIndicatorFactory.Show(true, true, null); // without message
        if (InterstitialAdLoaded) 
		{
			wasMutedMusic = AudioManager.IsSavedMuteMusic;
			AudioManager.MuteMusic(true);
			wasMutedSFX = AudioManager.IsMuteSFX;
			AudioManager.MuteSfx(true);
            MoPub.showInterstitialAd(interstitialAdUnitId);
		}
		else
		{
			UILoadingIndicatorFactory.Hide();
			if (onInterstitialAdNotLoaded != null)
			{
				onInterstitialAdNotLoaded();
			}
		}
    }

	//BOTTOM BANNER
    public bool HasBottomBanner
    {
        get { return hasBottomBanner; }
    }

	public bool TryToShowBottomBanner()
	{
        // This will display a banner at the bottom with default size	
        MoPub.createBanner(bannerAdUnitId, MoPubAdPosition.BottomCenter);


        hasBottomBanner = true;
        // Always returns false without waiting for the banner to load, while hasBottomBanner is
        // set true as soon as creation is requested.
        return false; // for now  without await confirmation banner will be shown
	}
	
	public void HideBottomBanner()
	{
        // Destroys rather than hides the banner, so a later TryToShowBottomBanner creates it anew.
        MoPub.destroyBanner(bannerAdUnitId);

        hasBottomBanner = false;
	}

    #endregion

    # region Interstitial event callbacks
    // Event handling
    public void onInterstitialLoaded(string adUnitId)
    {
        UILoadingIndicatorFactory.Hide();
        
        // Only this callback sets the flag true; load failure, a new request and close clear it,
        // so each load allows one show.
        interstitialAdLoaded = true;

        if (onInterstitialAdLoaded != null)
            onInterstitialAdLoaded();
    }

    public void onInterstitialFailedToLoad(string errorMessage)
    {
        // Optionally, you could automatically retry loading an ad here. We recommend implementing some kind of
        // retry cap or exponential backoff, however, so as not to waste the user's data.
        Common.LogWraper.LogError("ERROR: AdvertiseManager: onInterstitialFailedToLoad: " + errorMessage);

        UILoadingIndicatorFactory.Hide();
        interstitialAdLoaded = false;

        if (onInterstitialAdNotLoaded != null)
            onInterstitialAdNotLoaded();
    }

    public void onInterstitialShown(string adUnitId)
    {
        // Each impression is recorded twice: as a plain event and as an auto counter.
        StatisticsManager.Instance.TrackEvent("AdsInterstitial");
        StatisticsManager.Instance.TrackAutoCounterEvent("AdsInterstitialTimesShown",
            StatisticsCounterEventsSettings.InterstitialAdShown);
    }

    public void onInterstitialClosed(string adUnitId)
    {
        UILoadingIndicatorFactory.Hide();
        // A shown interstitial is spent, so TryToLoadInterstitialAd must run again before the next
        // ShowInterstitialAd.
        interstitialAdLoaded = false;

        // Reapplies the mute states saved in ShowInterstitialAd.
        AudioManager.MuteMusic(wasMutedMusic);
        AudioManager.MuteSfx(wasMutedSFX);

        if (onInterstitialAdClosed != null)
            onInterstitialAdClosed();
    }

    public void onInterstitialClicked(string adUnitId)
    {
        StatisticsManager.Instance.TrackEvent("AdsInterstitialClicked");
    }
    # endregion

    #region Rewarded Video event callbacks
    public void onRewardedVideoLoaded(string adUnitId)
    {
        UILoadingIndicatorFactory.Hide();

        rewardableVideoAdLoaded = true;

        if (onRewardableVideoAdLoaded != null)
            onRewardableVideoAdLoaded();
    }

    public void onRewardedVideoFailedToLoad(string errorMessage)
    {
        // Optionally, you could automatically retry loading an ad here. We recommend implementing some kind of
        // retry cap or exponential backoff, however, so as not to waste the user's data.
        Common.LogWraper.LogError("ERROR: AdvertiseManager: onRewardedVideoFailedToLoad: " + errorMessage);

        UILoadingIndicatorFactory.Hide();

        rewardableVideoAdLoaded = false;

        if (onRewardableVideoAdNotLoaded != null)
            onRewardableVideoAdNotLoaded();
    }

    public void onRewardedVideoShown(string adUnitId)
    {
        StatisticsManager.Instance.TrackEvent("AdsRewardable");
        StatisticsManager.Instance.TrackAutoCounterEvent("AdsRewardableTimesShown",
            StatisticsCounterEventsSettings.RewardableAdShown);
    }

    public void onRewardedVideoClosed(string adUnitId)
    {
        UILoadingIndicatorFactory.Hide();

        AudioManager.MuteMusic(wasMutedMusic);
        AudioManager.MuteSfx(wasMutedSFX);

        if (onRewardableVideoAdClosed != null)
            onRewardableVideoAdClosed();
    }

    public void onRewardedVideoFinished(MoPubManager.RewardedVideoData rewardedVideoData)
    {
        // The reward amount is a float rounded up, e.g. 2.3 becomes 3 and 5.0 stays 5.
        int amount = Mathf.CeilToInt(rewardedVideoData.amount);
        String name = rewardedVideoData.currencyType;

        rewardableVideoAdFinished = true;

		if (onRewardableVideoAdFinished != null)
			onRewardableVideoAdFinished(amount, name);
    }

    public void onRewardedVideoClicked(string adUnitId)
    {
        StatisticsManager.Instance.TrackEvent("AdsRewardableClicked");
    }
    # endregion

    #region Bottom Banner event callbacks
	/// <summary>
	/// Receives the banner height from the loaded event, but only the statistics calls below run.
	/// </summary>
	public void onBannerShown(float height)
    {
        StatisticsManager.Instance.TrackEvent("AdsBanner");
        StatisticsManager.Instance.TrackAutoCounterEvent("AdsBannerTimesShown",
            StatisticsCounterEventsSettings.BannerAdShown);
    }

	public void onBannerClicked(string adUnitId)
    {
        StatisticsManager.Instance.TrackEvent("AdsBannerClicked");
    }
	#endregion
}
