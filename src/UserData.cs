/*
 * Holds the player's profile as a persistent singleton (build version, currencies, age range,
 * rating flag and server-side account fields) and drives the startup sequence that connects to the
 * backend. Local values are read from PlayerPrefsManager in InitLocalData, and each persisted
 * property setter writes straight back, so loading also re-saves them. Init starts InitAsync,
 * which runs location lookup, router host discovery, ConnectionConfigManager.Setup and sign-in in
 * that order. Each step is a coroutine polled until a callback sets its completion flag, and one
 * error string is then reported through OnInitCompleted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using CodeStage.AntiCheat.ObscuredTypes;
using TELBEVEX;
using TELBEVEX.Network;
using Extensions;

public class UserData : MonoBehaviour
{
	static private UserData instance = null;
	static private bool isShuttingDown = false;
	
	static public UserData Instance
	{
		get 
		{
			// Once OnApplicationQuit sets isShuttingDown, no new object is created and null is
			// returned, so callers during teardown must handle null.
			if (instance == null && !isShuttingDown)
			{
				GameObject go = new GameObject("_UserData");
				instance = go.AddComponent(typeof(UserData)) as UserData;
				instance.InitLocalData();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
	
	private string			buildVersion = string.Empty;
	public string BuildVersion
	{
		get { return buildVersion; }
		set
		{ 
			buildVersion = value;
			PlayerPrefsManager.SetString ("v", buildVersion, true, true);
		}
	}
	/// <summary>
	/// True only when a stored version exists and differs from the running build; InitLocalData
	/// reads this before it overwrites BuildVersion with the current build.
	/// </summary>
	public bool WasPreviousVersion { get { return (BuildVersion != CustomBuildPipelineSettings.BuildVersion) && (!string.IsNullOrEmpty(BuildVersion)); } }
	
	private EUserAgeType ageRange;
	public EUserAgeType AgeRange
	{
		get { return this.ageRange; }
		set
		{
			this.ageRange = value; 
			PlayerPrefsManager.SetInt ("uar", (int)ageRange, true, true);
		}
	}

	public bool IsAgeRangeSetUp { get { return this.ageRange != EUserAgeType.NotSetUp; } }
	
	private string nickname = string.Empty;
	public string Nickname { get { return nickname; } }
	
	/// <summary>
	/// The callback gets ERestErrorCodes.None on success, when the local nickname is also updated
	/// from the server reply, or the server's error code otherwise.
	/// </summary>
	public void TryChangeNickname(string nickName, object target, Action <ERestErrorCodes> callback = null)
	{
		RestAPICore.ChangeNickname(nickName, target, (AccountResponse accountResponse, ErrorResponse errorAccountResponse) =>
		                                            {
			ERestErrorCodes restError = ERestErrorCodes.None;
			if (errorAccountResponse == null)
			{
				nickname = accountResponse.nickname;
			}
			else
			{
				restError = (ERestErrorCodes)errorAccountResponse.code;
			}			

			// Invoke callback
			if(callback != null)
			{
				callback(restError);
			}
		});
	}
	
	private ObscuredInt			softMoneyCount;
	public int SoftMoneyCount 
	{ 
		get { return (int)softMoneyCount; }
		set 
		{ 
			softMoneyCount = value; 
			PlayerPrefsManager.SetInt("mCnt", (int)softMoneyCount, true, true);
		} 
	}
	
	private ObscuredInt 		hardMoneyCount;
	public int HardMoneyCount
	{ 
		get { return (int)hardMoneyCount; }
		set 
		{
			hardMoneyCount = value; 
			PlayerPrefsManager.SetInt("hmCnt", (int)hardMoneyCount, true, true);
		}
	}

	/// <summary>
	/// Money types other than HARD and SOFT yield 0.
	/// </summary>
	public int GetMoneyCount(EMoneyType moneyType)
	{
		int count = 0;
		switch(moneyType)
		{
			case EMoneyType.HARD:
				count = HardMoneyCount;
				break;
			
			case EMoneyType.SOFT:
				count = SoftMoneyCount;
				break;
			
			default:
				break;
		}
		return count;
	}
	
	private int experience;
	public int Experience { get { return experience; } }
	
	private int currentLevelExperience;
	public int CurrentLevelExperience { get { return currentLevelExperience; } }
	
	private int nextLevelExperience;
	public int NextLevelExperience { get { return nextLevelExperience; } }
	
	/// <summary>
	/// Level and maxHP stay at -1 until UpdateAccountData succeeds, so level-gated checks such as
	/// WeaponItem.IsAvailableByRequiredLevel fail before then.
	/// </summary>
	private int level = -1;
	public int Level { get { return level; } }
	
	private int maxHP = -1;
	public int MaxHP { get { return maxHP; } }
	
	public bool HasEnoughMoneyFor(ShopItem shopItem)
	{
		// Expects a non-null item; the price is cast to int, and any other money type counts as
		// unaffordable.
		if (shopItem.moneyType == EMoneyType.SOFT && SoftMoneyCount >= (int)shopItem.price)
		{
			return true;
		}
		else if (shopItem.moneyType == EMoneyType.HARD && HardMoneyCount >= (int)shopItem.price)
		{
			return true;
		}
		return false;
	}
	
	public void Purchase(ShopItem shopItem)
	{
		if (shopItem == null)
			return;
			
		// Analytics events are sent before the item's own Purchase runs. For a weapon boost the
		// event name is the weapon enum name plus "_StartWeaponPurchase", so an entity type of
		// Desert_Eagle gives "Desert_Eagle_StartWeaponPurchase".
		StatisticsManager.Instance.TrackEvent("InGamePurchase", shopItem.title);
		if (shopItem.reward != null && shopItem.reward.rewardType == ERewardType.WEAPON_BOOST)
		{
			StatisticsManager.Instance.TrackEvent(string.Format("{0}_StartWeaponPurchase", ((EWeaponType)shopItem.reward.rewardEntityType).ToString()));
		}
		
		shopItem.Purchase();
	}
	
	public void Claim(RewardItem reward)
	{
		if (reward == null)
			return;

		reward.Claim();
	}

	private bool hasRatedApp;
	public bool HasRatedApp
	{
		get
		{
			return hasRatedApp;
		}
		set
		{
			hasRatedApp = value;
			PlayerPrefsManager.SetInt("hrapp", hasRatedApp ? 1 : 0, true, true);
		}
	}

	Coroutine initCoroutine = null;
	Coroutine locationCoroutine = null;
	Coroutine loggingInCoroutine = null;
	Coroutine gettingHostURLCoroutine = null;
	public delegate void OnInitCompletedDelegate(string error);
	public OnInitCompletedDelegate OnInitCompleted = null;

	/// <summary>
	/// Signs in with the device UUID, Facebook user id, OS and location country codes and system
	/// language. With getAccount set, the same callback is passed on to UpdateAccountData, so it
	/// fires once, after the account fetch; otherwise it fires right after sign-in.
	/// </summary>
	public void RestLogIn(object target, bool getAccount = true, Action <ERestErrorCodes> callback = null)
	{
		RestAPICore.SignIn(OSInfo.GetUUID(), 
		                   SocialManager.GetUserId(ESocialTarget.Facebook), 
		                   OSInfo.CountryCode,
		                   LocationManager.CountryCode,
		                   Application.systemLanguage.ToString(),
		                   target, 
		                   (AuthResponse authResponse, ErrorResponse errorAuthResponse) =>
		                   {
			if (errorAuthResponse == null)
			{
				if(getAccount)
				{
					UpdateAccountData(target, callback);
				}
				else
				{
					if(callback != null)
					{
						callback(ERestErrorCodes.None);
					}
				}
			}
			else
			{
				if(callback != null)
				{
					callback((ERestErrorCodes)errorAuthResponse.code);
				}
			}
		});
	}

	public void UpdateAccountData(object target, Action <ERestErrorCodes> callback = null)
	{
		// A null target is replaced by this, the same key that Init and InitAsync pass to
		// RestAPICore.StopRequests.
		RestAPICore.GetAccount(target == null 
		                     	? this
		                     	: target,
		                     	(AccountResponse accountResponse, ErrorResponse errorAccountResponse) => 
		                     	{
			ERestErrorCodes restError = ERestErrorCodes.None;
			if (errorAccountResponse == null)
			{
				nickname = accountResponse.nickname;
				this.experience = accountResponse.experience;
				this.currentLevelExperience = accountResponse.cur_lvl_exp;
				this.nextLevelExperience = accountResponse.next_lvl_exp;
				this.level = accountResponse.level;
				this.maxHP = accountResponse.max_health;
			}
			else
			{
				restError = (ERestErrorCodes)errorAccountResponse.code;
			}

			// Invoke callback
			if(callback != null)
			{
				callback(restError);
			}
		});
	}
	
	public GameStatisticsData		gameStatisticsData = new GameStatisticsData();
	
	public SettingsData				settingsData = new SettingsData();
	
	void OnApplicationQuit()
	{
		// Clearing instance and setting isShuttingDown stop the Instance getter from recreating
		// the object while the application shuts down.
		if (instance)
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
	
	void OnApplicationPause(bool paused)
	{
		settingsData.OnApplicationPause(paused);
	}

	void OnEnable ()
	{
		// WaitLocation only finishes through this handler, so the subscription must be active
		// while InitAsync runs.
		LocationManager.OnOnGotCountryCode += OnLocationGetCountryCode;
	}
	
	void OnDisable()
	{
		LocationManager.OnOnGotCountryCode -= OnLocationGetCountryCode;
	}
	
	/// <summary>
	/// Cancels this object's pending REST requests, reloads local data and restarts the startup
	/// sequence; a running InitAsync is stopped rather than left to run alongside the new one.
	/// </summary>
	public void Init()
	{
		RestAPICore.StopRequests(this);
		InitLocalData();
		if (this.initCoroutine != null)
		{
			this.StopCoroutineSafely(this.initCoroutine);
		}
		this.initCoroutine = this.StartCoroutine(InitAsync());
	}

	private void InitLocalData()
	{
		// Defaults to the running build, so a first launch makes WasPreviousVersion false; on a
		// version change HasRatedApp is reset to false.
		BuildVersion = PlayerPrefsManager.GetString("v", CustomBuildPipelineSettings.BuildVersion, true);
		HasRatedApp = WasPreviousVersion ? false : PlayerPrefsManager.GetInt("hrapp", 0, true) == 1;
		SoftMoneyCount = PlayerPrefsManager.GetInt("mCnt", (int)GameData.Instance.DefaultSoftMoneyCount, true);
		HardMoneyCount = PlayerPrefsManager.GetInt("hmCnt", (int)GameData.Instance.DefaultHardMoneyCount, true);
		AgeRange = (EUserAgeType)PlayerPrefsManager.GetInt("uar", (int)EUserAgeType.NotSetUp, true);
		settingsData.Init();
		gameStatisticsData.Init();
		// Each of these singletons loads its own stored state; WeaponData.Init, for example,
		// restores the current and unlocked weapons.
		SkinData.Instance.Init();
		WeaponData.Instance.Init();
		PerkData.Instance.Init();
		FreeGiftData.Instance.Init();
		AdsData.Instance.Init();
		TutorialData.Instance.Init();
		PackOfferData.Instance.Init();
		// Saved last, so WasPreviousVersion stays true for every step above and becomes false
		// afterwards.
		BuildVersion = CustomBuildPipelineSettings.BuildVersion;
	}

	IEnumerator InitAsync()
	{
		this.initAsyncError = string.Empty;

		// Stops leftover requests and step coroutines from an earlier run, so their callbacks
		// cannot complete the new sequence.
		RestAPICore.StopRequests(this);
		if (this.locationCoroutine != null)
		{
			this.StopCoroutineSafely(this.locationCoroutine);
		}
		if (this.loggingInCoroutine != null)
		{
			this.StopCoroutineSafely(this.loggingInCoroutine);
		}
		if (this.gettingHostURLCoroutine != null)
		{
			this.StopCoroutineSafely(this.gettingHostURLCoroutine);
		}


		// Flags are cleared before each step starts, so a restart does not see stale completion
		// from the previous attempt.
		this.finishWithLocation = false;
		this.finishWithLogIn = false;
		this.finishWithGettingHostURL = false;

		this.locationCoroutine = this.StartCoroutine(WaitLocation());
		yield return this.locationCoroutine;

		this.gettingHostURLCoroutine = this.StartCoroutine(WaitGettingHostURL());
		yield return this.gettingHostURLCoroutine;

		// Must come after host discovery, since Setup copies AutoDetectedHostURL into the
		// Principal config; passing Local keeps the stored server type.
		ConnectionConfigManager.Setup(EServerInstanceType.Local);

		// Sign-in runs even when host discovery failed; its error, if any, replaces the earlier
		// one in initAsyncError.
		this.loggingInCoroutine = this.StartCoroutine(WaitLogIn());
		yield return this.loggingInCoroutine;

		// initAsyncError is empty on success and otherwise holds the message of the last step that
		// failed.
		if (this.OnInitCompleted != null)
		{
			OnInitCompleted(initAsyncError);
		}

		if (!string.IsNullOrEmpty(this.initAsyncError))
		{
			LogWraper.LogError("ERROR: UserData: InitAsync: " + this.initAsyncError);
		}
	}

	string initAsyncError = string.Empty;
	bool finishWithLogIn = false;
	bool finishWithLocation = false;
	bool finishWithGettingHostURL = false;

	IEnumerator WaitLogIn()
	{
		// getAccount is false, so startup only signs in; level, experience and health stay unset
		// until UpdateAccountData runs.
		RestLogIn (this, false, (restError)=>{
			if (restError != ERestErrorCodes.None)
			{
				this.initAsyncError = restError.ToString();
			}
			this.finishWithLogIn = true;
		});
		
		// Polled once per frame; if the callback never arrives, this coroutine never ends.
		while(!this.finishWithLogIn)
		{
			yield return null;
		}
	}

	IEnumerator WaitLocation()
	{
		// Completion comes only from OnLocationGetCountryCode through the LocationManager event.
		LocationManager.RequestCountryCode();

		while(!this.finishWithLocation)
		{
			yield return null;
		}
	}

	private void OnLocationGetCountryCode()
	{
		this.finishWithLocation = true;
	}

	IEnumerator WaitGettingHostURL()
	{
		// Router lookup happens only for the Principal instance with no stored host. A host saved
		// on an earlier launch skips it, and in every other case the coroutine ends at once.
		if(!ConnectionConfigManager.HasHostURL && ConnectionConfigManager.ServerInstanceType == EServerInstanceType.Principal)
		{
			// Points RestAPICore at the router for now; ConnectionConfigManager.Setup
			// re-initialises it with the game server config afterwards.
			RestAPICore.Init(new RestAPIConfig()
			                 {
				protocol = GameConstants.RouterConfig.restProtocol,
				hostUrl = GameConstants.RouterConfig.restHostUrl,
				port = GameConstants.RouterConfig.restPort,
				apiKey = GameConstants.RouterConfig.restApiKey,
				apiSecret = GameConstants.RouterConfig.restApiSecret,
			});
			
			RestAPICore.GetHostUrlFromRouter(this, (RouterResponse routerResponce, ErrorResponse errorResponce) =>
			                 {
				if(errorResponce != null)
				{
					this.initAsyncError = errorResponce.error;
				}
				else
				{
					// The setter persists the host under "host", so later launches reuse it.
					ConnectionConfigManager.AutoDetectedHostURL = routerResponce.host;
				}
				
				this.finishWithGettingHostURL = true;
			});
			
			while(!this.finishWithGettingHostURL)
			{
				yield return null;
			}
		}
	}
}
