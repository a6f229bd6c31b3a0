/*
 * Runs the main lobby screen. On each enable it hides every control, refreshes the account, then
 * either tries an interstitial (when coming back from the free gift, weapons shop or skins shop
 * screen) or goes straight to SetupLobby. SetupLobby routes tutorial steps and ends in
 * SwitchToDefaultState, which shows the controls and the 3D character. Pressing Start picks a game
 * mode from tutorial progress and may first show one suggestion popup (boost video, empty perk
 * slots, or an out-of-stock perk); that popup's handler, named by string and passed with this game
 * object, later calls StartGameButton. Fields such as videoAdType, videoAdPerkType, buyPerkType,
 * countPerksPacks and currentPerkSlotId carry state from a popup or ad request to its later
 * callbacks, so they must be set before the ad or alert is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SyvaNix.Common;
using Extensions;

using TELBEVEX.Network;

/// <summary>
/// Lobby screen controller. Most alert and purchase flows hide the bottom banner while open and
/// call TryShowBottomBanner when they close, which also switches the layout between banner and
/// no-banner scales.
/// </summary>
public class MainLobbyUIManager : ScreenUIManager
{
	public UIInput					nicknameInput;

	public UIButton					nicknameEditButton;
	public UIButtonExt				settingsButton;
	public UIButtonExt				selectSkinButton;
	public UIButtonExt				selectWeaponButton;
	public UIButtonExt				moreMoneyForAdButton;
	public UIButtonExt				startGameButton;

	/// <summary>
	/// Mode chosen in OnStartGameButton and kept so that callbacks arriving later (boost video,
	/// perk suggestion, perk purchase) can start that same mode through StartGameButton.
	/// </summary>
	private EGameModeType			startButtonGameMode;

	public PrefabInstance			humanModelPrefabInstance;
	public GameObject				humanContainer;

	[SerializeField]
	protected UIPerksLobbyWidget	perksLobbyWidget;
	[SerializeField]
	protected UIOfferWidget			offerWidget;

	// ADS
	private int						countPerksPacks				= 1;
	/// <summary>
	/// Weapon given as a start boost when the suggested boost video finishes. It is set in
	/// ShowAnySuggestionOnStartButton and read in OnRewardedVideoFinished.
	/// </summary>
	private EWeaponType				startBoostRandom;
	/// <summary>
	/// Says which reward the pending rewardable video is for. It is set just before
	/// TryToShowRewardableVideoAd and read by the finished, closed and not-available callbacks to
	/// choose the reward and the follow-up.
	/// </summary>
	private EAdType					videoAdType;
	/// <summary>
	/// Perk whose count is raised when a PerkBuy video finishes. It is set in OnPerkAdWatching.
	/// </summary>
	private EPerkType				videoAdPerkType;
	/// <summary>
	/// Perk the open buy popup refers to, because the popup's answer handlers receive only a button
	/// index. It goes back to UNDEFINED after each answer.
	/// </summary>
	private EPerkType				buyPerkType;

	/// <summary>
	/// -1 means no slot is targeted. Otherwise it holds the slot a buy or ad flow is filling, and
	/// the perk video close handler refreshes only that slot. ProcessPerksPurchaseCompleted sets it
	/// back to -1.
	/// </summary>
	private int 					currentPerkSlotId 			= -1;

	[SerializeField]
	protected Transform				offerContentTransform;
	[SerializeField]
	protected Vector3				offerContentDefaultScale	= Vector3.one;
	[SerializeField]
	protected Vector3				offerContentBottomBannerScale = Vector3.one * 0.8f;

	[SerializeField]
	protected UIWidget				bannerBottomUIWidget;
	[SerializeField]
	protected int					bannerBottomActiveHeight	= 100;
	[SerializeField]
	protected int					bannerBottomDefaultHeight;

	[SerializeField]
	protected Transform				humanGroupTransform;
	/// <summary>
	/// Same pair of scales as the offer content, applied to the character group.
	/// </summary>
	[SerializeField]
	protected Vector3				humanGroupDefaultScale		= Vector3.one;
	[SerializeField]
	protected Vector3				humanGroupBottomBannerScale = Vector3.one * 0.8f;

	[SerializeField]
	protected UIAnchor2D[]			anchorsForUpdate;

	protected override void DoAwake ()
	{
		base.DoAwake ();

		// The model stays hidden from the first frame until SwitchToDefaultState shows it.
		NGUITools.SetActive (humanContainer.gameObject, false);

		AudioManager.PlayBackgroundMusic (ResourcesStrings.sfx_mainTheme, 5, 0.5f, true);
	}

    protected override void DoOnEnable()
    {
        base.DoOnEnable();
		// The RewardBoostIns view count is reset each time the lobby is enabled.
		AdsData.Instance.ResetAdViews (EAdType.RewardBoostIns);

        // Every enable starts with all lobby controls hidden. Nothing is shown again until the
        // account refresh callback reaches SetupLobby, either directly or after an interstitial.
        NGUITools.SetActive(humanContainer.gameObject, false);

        NGUITools.SetActive(settingsButton.gameObject, false);
        NGUITools.SetActive(selectSkinButton.gameObject, false);
        NGUITools.SetActive(selectWeaponButton.gameObject, false);
        NGUITools.SetActive(nicknameEditButton.gameObject, false);
        NGUITools.SetActive(nicknameInput.gameObject, false);
        NGUITools.SetActive(nicknameEditButton.gameObject, false);
        NGUITools.SetActive(moreMoneyForAdButton.gameObject, false);
        // The collider is turned off as a separate step; SwitchToDefaultState turns it back on.
        nicknameInput.GetComponent<Collider>().enabled = false;
        NGUITools.SetActive(startGameButton.gameObject, false);

        NGUITools.SetActive(perksLobbyWidget.CachedGameObject, false);
        NGUITools.SetActive(offerWidget.CachedGameObject, false);

        TutorialUIManager.Instance.Hide();

        // The loading indicator is hidden later, by SetupLobby or by the interstitial callbacks.
        UILoadingIndicatorFactory.Show(true, true, null);

        // The callback runs when the account refresh finishes. On an error it only logs and
        // SetupLobby is not reached.
        UserData.Instance.UpdateAccountData(this, (error) =>
        {
            if (error == ERestErrorCodes.None) {
				
				string previousScreen = ScreensManager.Instance.PreviousScreenName;
	
				// An interstitial is tried only when ads and interstitials are allowed and the
				// previous screen is one of the three named. The lobby is then set up from
				// OnInterstitialAdClosed or OnInterstitialAdNotLoaded instead of here.
				if ( AdsData.Instance.CanShowInterstitialOrBanner &&
					 AdsData.Instance.CanShowAd(EAdType.Interstitial) &&
					 (previousScreen == "FreeGiftUI" || previousScreen == "WeaponsShopUI" || previousScreen == "SkinsShopUI") )
					 
				{
					TryToShowInterstitialAd();
				}
				else
				{
					SetupLobby();
				}
            }
            else
            {
                LogWraper.LogError("ERROR: MainLobbyUIManager: DoOnEnable: error on update account - " + error.ToString());
            }
        });
    }

    /// <summary>
    /// Banner state comes first. Then a player who has finished both sandbox and training is routed
    /// through at most one step: the weapon-select tutorial opens the weapons shop, the perk-select
    /// and first-game tutorials set up the perk widget with a hint, and a claimable gift opens its
    /// screen. Otherwise only the perk widget is set up. Players still in sandbox or training skip
    /// the routing.
    /// </summary>
    private void SetupLobby()
    {
		if ( AdsData.Instance.CanShowInterstitialOrBanner ) {
			TryShowBottomBanner ();
		}
		else {
			TryHideBottomBanner();
		}
		
	    if (TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted)
        {
            if (TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchWeaponSelectType) ==
                ETutorialState.NONE)
            {
				// When the current weapon equals the tutorial buy weapon and that weapon is not
				// Railgun, the current weapon becomes Railgun before the shop opens.
				if ( WeaponData.Instance.CurrentWeapon == TutorialData.Instance.BuyWeaponType && 
					 TutorialData.Instance.BuyWeaponType != EWeaponType.Railgun )
				{
					WeaponData.Instance.CurrentWeapon = EWeaponType.Railgun;
				}
				
                ScreensManager.Instance.PushWeaponsShopScreen();
                // Returning here skips the loading-indicator hide and the default state. The lobby
                // controls stay hidden while the pushed screen is on top.
                return;
            }
            else if (TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchSelectPerkType) ==
                ETutorialState.NONE)
            {
                perksLobbyWidget.Setup();

                ShopSelectPerkTutorialHint();
            }
            else if (TutorialData.Instance.GetTutorialState(ETutorialType.PlayFirstGameType) ==
                ETutorialState.NONE)
            {
                perksLobbyWidget.Setup();

                ShowPlayGameAfterPerkSelectTutorialHint();
            }
			else if ( FreeGiftData.Instance.CanClaimFreeGift && 
				      TutorialData.Instance.IsTutorialFinished() )
			{
				ScreensManager.Instance.PushFreeGiftScreen();
                // Same early return as the weapons shop branch.
                return;
			}
            else
            {
                perksLobbyWidget.Setup();
            }
        }

        // This point is reached only when no screen was pushed above.
        UILoadingIndicatorFactory.Hide();

        // The money and stats panels appear only when both sandbox and training are done;
        // otherwise they are hidden.
        if (TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted)
        {
            MoneyModalWindowUIManager.Instance.Show(null);
            MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();

            UserStatsModalWindowUIManager.Instance.ShowExperienceData();
		}
		else {
			MoneyModalWindowUIManager.Instance.Hide();
            UserStatsModalWindowUIManager.Instance.Hide();
		}

        startGameButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.MainLobby_Play));
        moreMoneyForAdButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.MoreMoneyForVideoButtonTitle));

		// A nickname stored under the key "nick" is applied once through the normal submit path.
		// The key is deleted whether or not it held a value, so a later enable does not apply it
		// again.
		if ( !string.IsNullOrEmpty(PlayerPrefsManager.GetString("nick", string.Empty, true)))
		{
			nicknameInput.value = PlayerPrefsManager.GetString("nick", string.Empty, true);

			OnNicknameInputSubmit();
		}
		
		PlayerPrefsManager.DeleteKey("nick", true);
		
        // Runs last, after the tutorial routing and the panels, so the controls appear only once
        // the lobby is ready.
        SwitchToDefaultState();
    }

	protected override void ShowAgeQuestionnaireIfNeeded ()
	{
		base.ShowAgeQuestionnaireIfNeeded ();

		// The banner is hidden while the age questionnaire shows; OnQuestionnaireAlertView tries
		// to bring it back after the answer.
		TryHideBottomBanner ();
	}

	protected override void OnQuestionnaireAlertView (int button)
	{
		base.OnQuestionnaireAlertView (button);

		TryShowBottomBanner ();
	}
	
	/// <summary>
	/// Makes room for the banner. It sets the offer content and character group to the banner
	/// scales and the banner widget to the active height, then refreshes anchors so that widgets
	/// tied to them move. With the default values the scales go from 1 to 0.8 and the height goes
	/// to 100.
	/// </summary>
	private void RedesignWithBottomBanner()
	{
		if (offerContentTransform) {
			offerContentTransform.localScale = offerContentBottomBannerScale;
		}

		if (bannerBottomUIWidget) {
			bannerBottomUIWidget.height = bannerBottomActiveHeight;
		}

		if (humanGroupTransform) {
			humanGroupTransform.localScale = humanGroupBottomBannerScale;
		}

		// UpdateAnchors runs after the height change so that dependent widgets use the new height.
		bannerBottomUIWidget.UpdateAnchors();

		// Anchors are refreshed in array order, after all scale and height changes have been made.
		if ( anchorsForUpdate != null && anchorsForUpdate.Length > 0 ) {
			for (int i = 0; i < anchorsForUpdate.Length; i++) {
				if (anchorsForUpdate[i]) {
					anchorsForUpdate[i].Update();
				}
			}
		}
	}

	/// <summary>
	/// Does the reverse of RedesignWithBottomBanner. It restores the default scales and the default
	/// banner height and refreshes the same anchors.
	/// </summary>
	private void RedesignWithoutBottomBanner()
	{
		if (offerContentTransform) {
			offerContentTransform.localScale = offerContentDefaultScale;
		}

		if (bannerBottomUIWidget) {
			bannerBottomUIWidget.height = bannerBottomDefaultHeight;
		}

		if (humanGroupTransform) {
			humanGroupTransform.localScale = humanGroupDefaultScale;
		}

		bannerBottomUIWidget.UpdateAnchors();

		if ( anchorsForUpdate != null && anchorsForUpdate.Length > 0 ) {
			for (int i = 0; i < anchorsForUpdate.Length; i++) {
				if (anchorsForUpdate[i]) {
					anchorsForUpdate[i].Update();
				}
			}
		}
	}

	protected override void DoOnPause (bool paused)
	{
		base.DoOnPause (paused);

		// On resume (paused is false) the free gift screen is pushed under the same gift and
		// tutorial check that SetupLobby uses.
		if ( !paused && FreeGiftData.Instance.CanClaimFreeGift && TutorialData.Instance.IsTutorialFinished() ) {
			ScreensManager.Instance.PushFreeGiftScreen();
		}
	}
	
	/// <summary>
	/// Each subscription here has a matching removal in RemoveAllEventListeners. Ad callbacks are
	/// not added here; they are attached just before each ad request.
	/// </summary>
	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners ();

		AdvertiseManager.Instance.onUserConfirmiSmartNewsReview += OnUserConfirmiSmartNewsReview;
        perksLobbyWidget.onTableCellPlusBtnClickedDelegates += OnPerksTableCellPlusBtnClicked;
        perksLobbyWidget.onTableCellClickedDelegates += OnPerkTableCellClickedDelegates;
        MoneyModalWindowUIManager.Instance.onInAppPurchasesOpenedDelegates += OnMoneyModalWindowOpened;
        MoneyModalWindowUIManager.Instance.onInAppPurchasesClosedDelegates += OnMoneyModalWindowClosed;
        offerWidget.onOfferInAppPurchaseOpenedDelegates += OnOfferInAppPurchaseOpened;
        offerWidget.onOfferInAppPurchaseCompletedDelegates += OnOfferInAppPurchaseCompleted;
        offerWidget.onOfferInAppPurchaseClosedDelegates += OnOfferInAppPurchaseClosed;
	}

	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners ();

		AdvertiseManager.Instance.onUserConfirmiSmartNewsReview -= OnUserConfirmiSmartNewsReview;
        perksLobbyWidget.onTableCellPlusBtnClickedDelegates -= OnPerksTableCellPlusBtnClicked;
        perksLobbyWidget.onTableCellClickedDelegates -= OnPerkTableCellClickedDelegates;
        MoneyModalWindowUIManager.Instance.onInAppPurchasesOpenedDelegates -= OnMoneyModalWindowOpened;
        MoneyModalWindowUIManager.Instance.onInAppPurchasesClosedDelegates -= OnMoneyModalWindowClosed;
		// Ad callbacks are also removed here, so a pending rewardable video or interstitial does
		// not call back into this screen after its listeners are removed.
		RemoveRewardableVideoCallbacks ();
		RemoveInterstitialAdCallbascks ();
        offerWidget.onOfferInAppPurchaseOpenedDelegates -= OnOfferInAppPurchaseOpened;
        offerWidget.onOfferInAppPurchaseCompletedDelegates -= OnOfferInAppPurchaseCompleted;
        offerWidget.onOfferInAppPurchaseClosedDelegates -= OnOfferInAppPurchaseClosed;
    }

	private void ShowLoadGame()
	{
		ScreensManager.Instance.PushGameLoadingScreen ();
	}

	/// <summary>
	/// Puts the given weapon on the lobby model. The weapon object is moved to the model prefab's
	/// layer. For weapons that are not hand weapons, the model's BoxCollider is fitted to the
	/// weapon's collider. EWeaponType.None hides the weapon instead.
	/// </summary>
	private void ChangeWeaponOnModel(EWeaponType weapon)
	{
		HumanAnimatorController humanAC = humanModelPrefabInstance.GetComponentInChildren<HumanAnimatorController>(true);

		if (weapon != EWeaponType.None) {

			humanAC.ShowWeapon(weapon);

			NGUITools.SetLayer(humanAC.currentWeaponController.CachedGameObject, humanModelPrefabInstance.CachedGameObject.layer);

			BoxCollider boxCollider = humanAC.GetComponent<BoxCollider>();
			// The model collider is enabled for every weapon, but it is resized only for non-hand
			// weapons.
			boxCollider.enabled = true;

			if ( !humanAC.currentWeaponController.IsHandWeapon ) {

				BoxCollider weaponBoxCollider = humanAC.currentWeaponController.GetComponentInChildren<BoxCollider>();
				// The weapon collider's center is taken from its own local space to world space,
				// then into the model collider's local space, so the model collider is centered on
				// the weapon.
				boxCollider.center = boxCollider.transform.InverseTransformPoint (weaponBoxCollider.transform.TransformPoint(weaponBoxCollider.center));
	
				Vector3 weaponBoxColliderSize = weaponBoxCollider.size;
				// The size is scaled by the local scale of the weapon collider's parent only. For
				// example, size (1, 2, 1) under a parent scale of (2, 2, 2) gives (2, 4, 2).
				weaponBoxColliderSize.Scale( weaponBoxCollider.transform.parent.localScale );
				boxCollider.size = weaponBoxColliderSize;
			}

            // Particle objects under the weapon, inactive ones included, are switched off so no
            // effects play on the idle lobby model.
            ParticleSystem[] particles = humanAC.currentWeaponController.GetComponentsInChildren<ParticleSystem>(true);

            foreach (var particle in particles)
            {
                particle.gameObject.SetActive(false);
            }
		}
		else {
			humanAC.HideWeapon ();
		}
	}

    /// <summary>
    /// Shows the idle lobby. Buttons that need finished tutorials follow that flag, while the
    /// nickname controls, the character and Start are always shown.
    /// </summary>
    private void SwitchToDefaultState()
    {
        if (TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted)
        {
            MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
            MoneyModalWindowUIManager.Instance.UpdateMoneyCount(false, EMoneyType.SOFT, 0f);
        }

        NGUITools.SetActive(settingsButton.gameObject, TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted);
        NGUITools.SetActive(selectSkinButton.gameObject, TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted);
        NGUITools.SetActive(selectWeaponButton.gameObject, TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted);
        // The offer widget follows the same tutorial flag. It is passed an extra false argument
        // that the other SetActive calls do not use.
        NGUITools.SetActive(offerWidget.CachedGameObject, TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted, false);
        EnableMoreMoneyButtonIfPossible();
        NGUITools.SetActive(nicknameEditButton.gameObject, true);
        NGUITools.SetActive(nicknameInput.gameObject, true);
        nicknameInput.defaultText = GameStrings.GetLocalizedString(GameStrings.MainLobby_NicknameInputDefault);
        nicknameInput.value = UserData.Instance.Nickname;
        nicknameInput.GetComponent<Collider>().enabled = true;
        NGUITools.SetActive(humanContainer.gameObject, true);
        NGUITools.SetActive(humanModelPrefabInstance.CachedGameObject, true);
        // The model always uses the WOMAN role with the current skin. The path is set before the
        // animator controller is looked up in the prefab.
        string prefabPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.WOMAN,
            SkinData.Instance.CurrentSkin);
        humanModelPrefabInstance.PrefabPath = prefabPath;
        HumanAnimatorController humanAC = humanModelPrefabInstance.GetComponentInChildren<HumanAnimatorController>(true);
        // A pending start-boost weapon takes precedence over the current weapon. For example,
        // after a boost video the model holds TankRobot.
        EWeaponType humanWeapon = WeaponData.Instance.StartBoostWeaponType != EWeaponType.None
            ? WeaponData.Instance.StartBoostWeaponType
            : WeaponData.Instance.CurrentWeapon;
        ChangeWeaponOnModel(humanWeapon);
        humanAC.PlayStay();
        NGUITools.SetActive(startGameButton.gameObject, true);
    }

	/// <summary>
	/// Hides the same controls that DoOnEnable hides, plus the add-money button, and stops the
	/// background music with an argument of 1.0.
	/// </summary>
	private void SwitchToJoinGameState()
	{
		AudioManager.StopBackgroundMusic (1.0f);
		MoneyModalWindowUIManager.Instance.HideAddMoneyButton ();

		NGUITools.SetActive(settingsButton.gameObject, false);
		NGUITools.SetActive(selectSkinButton.gameObject, false);
		NGUITools.SetActive(selectWeaponButton.gameObject, false);
		NGUITools.SetActive(nicknameEditButton.gameObject, false);
		NGUITools.SetActive(nicknameInput.gameObject, false);
		NGUITools.SetActive(nicknameEditButton.gameObject, false);
		NGUITools.SetActive(moreMoneyForAdButton.gameObject, false);
		nicknameInput.GetComponent<Collider>().enabled = false;
		NGUITools.SetActive(startGameButton.gameObject, false);
		
		NGUITools.SetActive(perksLobbyWidget.gameObject, false);
		NGUITools.SetActive(offerWidget.CachedGameObject, false);
	}

	private void EnableMoreMoneyButtonIfPossible()
	{
		// Requires an available RewardMoreMoneyType ad and both tutorials finished. It is checked
		// again after a money video increments the view count.
		NGUITools.SetActive ( moreMoneyForAdButton.gameObject, AdsData.Instance.CanShowAd (EAdType.RewardMoreMoneyType) && 
		                                             TutorialData.Instance.IsSandboxCompleted &&
		                                             TutorialData.Instance.IsTrainingGameCompleted);
	}

    private void ShowPlayGameAfterPerkSelectTutorialHint()
    {
        TutorialUIManager.Instance.Setup();

        // The arrow points at the Start button's screen position, computed through mCamera, with
        // pivot Left and an offset of (-100, 0). The button is the only highlighted element.
        TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(startGameButton.transform.position),
                UIWidget.Pivot.Left, new Vector2(-100, 0), true);

        TutorialUIManager.Instance.SelectUIElements(new Transform[]
                {
                    startGameButton.transform
                });
    }

    private void ShopSelectPerkTutorialHint()
    {
        // The first slot's id is used only when PerkSlots is non-null and non-empty and its first
        // entry is non-null; otherwise it is -1 and no hint is shown.
        int firstPerkSlotId = PerkData.Instance.PerkSlots != null && PerkData.Instance.PerkSlots.Count > 0 && PerkData.Instance.PerkSlots[0] != null ? PerkData.Instance.PerkSlots[0].Id : -1;

        if (firstPerkSlotId != -1)
        {
            perksLobbyWidget.ShowPerksTable(firstPerkSlotId);

            TutorialUIManager.Instance.Setup();
            UIPerkTableCellController tableCellController = perksLobbyWidget.GetTableCellController(TutorialData.Instance.SelectPerkType);
            // The arrow appears only if the table has a cell for the tutorial perk type, but the
            // whole perks widget is highlighted either way.
            if (tableCellController)
            {
                TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(tableCellController.CachedTransform.position),
                    UIWidget.Pivot.Left, new Vector2(-50, 0), true);
            }
            TutorialUIManager.Instance.SelectUIElements(new Transform[]
            {
                perksLobbyWidget.CachedTransform
            });
        }
    }

	#region Event Listners
	
    public void OnEditNicknameButton()
    {
        nicknameInput.isSelected = true;
    }

    public void OnNicknameInputSubmit()
    {
        // An empty entry falls back to the current nickname before the change request.
        if (string.IsNullOrEmpty(nicknameInput.value))
        {
            nicknameInput.value = UserData.Instance.Nickname;
        }

        UILoadingIndicatorFactory.Show(true, true, null);

        // The callback ignores the error code. It hides the loader and resets the field to
        // UserData.Instance.Nickname, so the field shows the stored value after the request.
        UserData.Instance.TryChangeNickname(nicknameInput.value, this, (error) =>
        {
            UILoadingIndicatorFactory.Hide();
            nicknameInput.value = UserData.Instance.Nickname;
        });

        // Deselection happens right away, before the request's callback.
        nicknameInput.isSelected = false;
    }

    public void OnStartGameButton()
    {
		// Mode order is training first, then sandbox, then KillingTram. For example, with training
		// done but sandbox not, the mode is Sandbox.
		if ( !TutorialData.Instance.IsTrainingGameCompleted ) {
			startButtonGameMode = EGameModeType.Training;
		}
		else if ( !TutorialData.Instance.IsSandboxCompleted ) {
			startButtonGameMode = EGameModeType.Sandbox;
		}
		else {
			startButtonGameMode = EGameModeType.KillingTram;
		}

		// The first start in a non-tutorial mode completes PlayFirstGameType and removes its arrow
		// and highlight.
		if ( startButtonGameMode != EGameModeType.Sandbox && startButtonGameMode != EGameModeType.Training && 
			 TutorialData.Instance.GetTutorialState ( ETutorialType.PlayFirstGameType) == ETutorialState.NONE ) {
			TutorialData.Instance.CompleteTutorial ( ETutorialType.PlayFirstGameType );

			TutorialUIManager.Instance.HideArrow ();
			TutorialUIManager.Instance.UnselectCurrentUIElements ();
		}

		// Tutorial modes start at once. Other modes start here only when no suggestion popup was
		// shown; otherwise that popup's handler starts the game.
		if ( startButtonGameMode == EGameModeType.Sandbox || startButtonGameMode == EGameModeType.Training || 
			 !ShowAnySuggestionOnStartButton(startButtonGameMode) ) {
			StartGameButton (startButtonGameMode);
		}
	}

	private void StartGameButton(EGameModeType mode)
	{
		// The mode is stored before any tracking and before the loading screen is pushed.
		GameStatisticsData.Instance.LastGameMode = mode;
		if ( GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll ) {
			// FreeForAll, TeamDeathMatch and KillingTram each send one event with the complemented
			// flag mask, plus a counter event with a single flag.
			StatisticsManager.Instance.TrackEvent ("FFAStartButtonPress", null, ~StatisticFlags.FACEBOOK);
			
			StatisticsManager.Instance.TrackAutoCounterEvent ("TimesFFAStartButtonPress", 
			                                                  StatisticsCounterEventsSettings.TimesFFAStartButtonPress, 
			                                                  StatisticFlags.MIXPANEL);
		}
		else if ( GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch ) { 
			StatisticsManager.Instance.TrackEvent ("TDMStartButtonPress", null, ~StatisticFlags.FACEBOOK);
			
			StatisticsManager.Instance.TrackAutoCounterEvent ("TimesTDMStartButtonPress", 
			                                                  StatisticsCounterEventsSettings.TimesTDMStartButtonPress, 
			                                                  StatisticFlags.MIXPANEL);
		}

        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
        {
            StatisticsManager.Instance.TrackEvent("KINGStartButtonPress", null, ~StatisticFlags.FACEBOOK);

            StatisticsManager.Instance.TrackAutoCounterEvent("TimesKINGStartButtonPress",
                                                              StatisticsCounterEventsSettings.TimesKINGStartButtonPress,
                                                              StatisticFlags.MIXPANEL);
        }

		ShowLoadGame();
	}

	/// <summary>
	/// Checks three suggestions in order and shows at most one popup. It returns true when a popup
	/// was shown, so the caller waits for that popup's handler, and false when the game can start
	/// at once.
	/// </summary>
	private bool ShowAnySuggestionOnStartButton(EGameModeType mode)
	{
		if ( TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.IsTrainingGameCompleted &&
			 WeaponData.Instance.StartBoostWeaponType == EWeaponType.None &&
			 mode != EGameModeType.TeamDeathMatch ) {
			
	        	// The boost offer needs finished tutorials, no pending boost weapon and a mode
	        	// other than TeamDeathMatch. It appears when the boost ad is allowed and
	        	// SuggestBoostWithVideoType is still NONE, or when that state is NONE and
	        	// DestroyFractionProductionBuildingType has been set, whatever the ad check says.
	        	if ( (AdsData.Instance.CanShowAd(EAdType.SuggestBoostType) && 
					  TutorialData.Instance.GetTutorialState(ETutorialType.SuggestBoostWithVideoType) == ETutorialState.NONE) ||
					 ( TutorialData.Instance.GetTutorialState(ETutorialType.SuggestBoostWithVideoType) == ETutorialState.NONE && 
					   TutorialData.Instance.GetTutorialState(ETutorialType.DestroyFractionProductionBuildingType) != ETutorialState.NONE )) {

				startBoostRandom = EWeaponType.TankRobot;

				// On the second route the DestroyFractionProductionBuildingType state goes back to
				// NONE and the SuggestBoostType views are reset, so that route fires only until
				// the state is set again.
				if ( TutorialData.Instance.GetTutorialState(ETutorialType.DestroyFractionProductionBuildingType) != ETutorialState.NONE ) {
					TutorialData.Instance.SetTutorialState( ETutorialType.DestroyFractionProductionBuildingType , ETutorialState.NONE );
					AdsData.Instance.ResetAdViews( EAdType.SuggestBoostType ); 
				}

				string spritePath = startBoostRandom == EWeaponType.TankRobot ? ResourcesStrings.WeaponTank2dIcon : ResourcesStrings.WeaponExcavator2dIcon;

				string title   = GameStrings.GetLocalizedString (GameStrings.SuggestBoostMessageTitle);
				string noTitle = GameStrings.GetLocalizedString (GameStrings.Common_No);

				// In OnShowBoostSuggestEventAlertView, index 0 is the No answer and any other
				// index loads the boost video.
				UISuggestBoostAlertViewController.ShowSugestVideoAlert (title, spritePath,
				                                                      ResourcesStrings.AdsIcon, noTitle, gameObject, "OnShowBoostSuggestEventAlertView");

				// The banner is hidden while the popup shows; later handlers decide whether it
				// returns.
				TryHideBottomBanner ();
				return true;
			}
		}

		// Perk-add offer: shown when every slot is empty and a SuggestPerkType ad is allowed.
		// Index 0 of its answer opens the perks table.
		if ( TutorialData.Instance.IsSandboxCompleted && 
			 TutorialData.Instance.IsTrainingGameCompleted && 
			 PerkData.Instance.SlotsAreEmpty() &&
		     AdsData.Instance.CanShowAd(EAdType.SuggestPerkType) ) { 

			string[] perkSpritesNames = {ResourcesStrings.GetPerkIconSpriteName(EPerkType.SuperArmor),
				                         ResourcesStrings.GetPerkIconSpriteName(EPerkType.SuperHealthRegen),
				                         ResourcesStrings.GetPerkIconSpriteName(EPerkType.SuperPowerIncrease)};
			string title   = GameStrings.GetLocalizedString (GameStrings.PerkAddSuggestTitle);
			string message = GameStrings.GetLocalizedString (GameStrings.PerkAddSuggestMessage);

			string addButtonTitle	= GameStrings.GetLocalizedString (GameStrings.PerkAddSuggestAddButtonTitile);
			string[] otherButtons   = {GameStrings.GetLocalizedString (GameStrings.PerkAddSuggestCancelButtonTitile)};

			UIImageListAlertViewController.ShowAlert (title, message, perkSpritesNames, addButtonTitle, otherButtons, 
			                                          gameObject, "OnShowPerkSuggestEventAlertView");

			TryHideBottomBanner ();
			return true;
		}

		if ( TutorialData.Instance.IsSandboxCompleted && 
			 TutorialData.Instance.IsTrainingGameCompleted && 
			 PerkData.Instance.PerkSlots != null && PerkData.Instance.PerkSlots.Count > 0 ) {

			// Looks for the first slot whose assigned perk type has a count of zero. If a
			// SuggestBoostPerkType ad is allowed, a buy popup for that perk opens with a Play
			// close button, and the slot and perk are saved for the handlers.
			bool hasEmptyPerks = false;
	
			foreach (PerkSlot perkSlot in PerkData.Instance.PerkSlots) {
				if ( perkSlot.CurrentPerkType != EPerkType.UNDEFINED && 
					 PerkData.Instance.GetPerksCount (perkSlot.CurrentPerkType) == 0 ) {

					hasEmptyPerks = true;

					if ( AdsData.Instance.CanShowAd(EAdType.SuggestBoostPerkType) ) {

						TryHideBottomBanner ();
						currentPerkSlotId = perkSlot.Id;
						buyPerkType = perkSlot.CurrentPerkType;
						string closeButtonTitle = GameStrings.GetLocalizedString (GameStrings.Common_Play);
						UIPerkBuyAlertView.ShowAlert (perkSlot.CurrentPerkType, gameObject, closeButtonTitle, "OnPerkBuySuggestionAlertView",
						                              "OnPerkBuyAlertViewCountChanged", "OnPerkAdWatching", 
						                              true);
						// Returning inside the loop means only the first out-of-stock slot is
						// offered.
						return true;
					}
				}	
			}

			// When no assigned perk is out of stock, the SuggestBoostPerkType view count is reset.
			if ( !hasEmptyPerks ) {
				AdsData.Instance.ResetAdViews( EAdType.SuggestBoostPerkType );
			}
		}
		
		return false;
	}

    public void OnMoreMoneyForAdButton()
    {
		// A confirmation comes before any video loads; index 0 (Ok) in
		// OnMoreMoneyForAdSuggestEventAlertView starts the ad.
		StatisticsManager.Instance.TrackEvent ("AdsRewardableFreeGift", null, StatisticFlags.ALL);

		string title				= GameStrings.GetLocalizedString (GameStrings.MoreMoneySuggestPopupTitle);
		string message				= GameStrings.GetLocalizedString (GameStrings.MoreMoneySuggestPopupMessage);
		string btnTitle				= GameStrings.GetLocalizedString (GameStrings.Common_Ok);
		string cancelTitle			= GameStrings.GetLocalizedString (GameStrings.Common_No);

		string[] otherButtons		= new string[] {cancelTitle};

		UISpriteAlertViewController.ShowTextButtonsAlert (ResourcesStrings.AdsIcon, title, message, 
		                                                 btnTitle, otherButtons, gameObject, "OnMoreMoneyForAdSuggestEventAlertView", null, true, false);
    }

    public void OnSettingsButton()
    {
		ScreensManager.Instance.PushSettingsScreen ();
    }

    public void OnSelectSkinButton()
    {
		ScreensManager.Instance.PushSkinsShopScreen ();
    }

    public void OnSelectWeaponButton()
    {
		ScreensManager.Instance.PushWeaponsShopScreen ();
    }

	// Perks shop 

    private void OnPerksTableCellPlusBtnClicked(EPerkType perkType)
    {
        // The perk is stored because the popup's answer reaches OnPerkBuyAlertView with only a
        // button index.
        buyPerkType = perkType;

		TryHideBottomBanner ();

		string closeButtonTitle = GameStrings.GetLocalizedString (GameStrings.Common_Cancel);
		UIPerkBuyAlertView.ShowAlert (perkType, gameObject, closeButtonTitle, "OnPerkBuyAlertView", 
		                              "OnPerkBuyAlertViewCountChanged", "OnPerkAdWatching");

    }

	private void TryShowBottomBanner()
	{
		// The banner is shown only while ads allow it and the in-app purchases panel is closed;
		// otherwise the no-banner layout is applied. The layout changes before the ad manager is
		// asked to show the banner.
		if ( AdsData.Instance.CanShowInterstitialOrBanner && !MoneyModalWindowUIManager.Instance.InAppPurchasesPanelVisible ) {
			RedesignWithBottomBanner();
			AdvertiseManager.Instance.TryToShowBottomBanner();
		}
		else {
			RedesignWithoutBottomBanner();
		}
	}

	private void TryHideBottomBanner()
	{
		// While a tutorial arrow or highlighted element is present the layout is left unchanged,
		// and only the banner ad itself is hidden.
		if ( !TutorialUIManager.Instance.HasSelectedElement &&
			 !TutorialUIManager.Instance.HasArrow ) {
			RedesignWithoutBottomBanner();
		}
		
		if ( AdvertiseManager.Instance.HasBottomBanner ) {
			AdvertiseManager.Instance.HideBottomBanner();
		}
	}

    /// <summary>
    /// For an available perk, a tap with stock fills the slot, updates the widget, closes the table
    /// and may complete the perk-select tutorial; a tap with no stock opens the buy popup. A perk
    /// locked by level only gets a popup with a Close button and no handlers, and only while the
    /// perk-select tutorial is still NONE.
    /// </summary>
    private void OnPerkTableCellClickedDelegates(EPerkType perkType, int slotId)
    {
        PerkItem perkItem = PerkData.Instance.GetPerk(perkType);

        if (perkItem != null && perkItem.IsAvailableByRequiredLevel)
        {
			if ( perkItem.Count > 0 ) {
				PerkData.Instance.ActivatePerk(slotId, perkType);
			
				perksLobbyWidget.UpdateSlot(slotId, perkType, perkItem.Count);
			
				perksLobbyWidget.HidePerksTable();

				// The tutorial completes only if the sandbox is done, the tutorial is still NONE
				// and the tapped perk is the tutorial's chosen perk type.
				if (TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchSelectPerkType) == ETutorialState.NONE &&
				    perkType == TutorialData.Instance.SelectPerkType) {

                    TutorialData.Instance.CompleteTutorial(ETutorialType.FirstLaunchSelectPerkType);
					
					TutorialUIManager.Instance.HideArrow();
					TutorialUIManager.Instance.UnselectCurrentUIElements();

					// Completing the perk tutorial starts the free gift timer with 0, then moves
					// the hint on to the Start button if the first-game tutorial is pending.
					FreeGiftData.Instance.StartFreeGiftTimer(0);

	                if (TutorialData.Instance.GetTutorialState(ETutorialType.PlayFirstGameType) == ETutorialState.NONE)
	                {
	                    ShowPlayGameAfterPerkSelectTutorialHint();
	                }
				}
			}
			else {
				TryHideBottomBanner();
	
				buyPerkType = perkType;
				
				string closeButtonTitle = GameStrings.GetLocalizedString (GameStrings.Common_Cancel);
				UIPerkBuyAlertView.ShowAlert (perkType, gameObject, closeButtonTitle, "OnPerkBuyAlertView", 
				                              "OnPerkBuyAlertViewCountChanged", "OnPerkAdWatching");
			}
        }
        else if (TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchSelectPerkType) ==
            ETutorialState.NONE)
        {
            string closeButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Close);
            UIPerkBuyAlertView.ShowAlert(perkType, gameObject, closeButtonTitle, null, null, null, true);
        }
    }

    private void OnMoneyModalWindowOpened()
    {
		TryHideBottomBanner();
    }

    private void OnMoneyModalWindowClosed()
    {
		TryShowBottomBanner();
    }

	/// <summary>
	/// Buys perksPacksCount packs with game money when the perk has a shop item, or through a store
	/// product otherwise. The price and reward count are the single-pack values times the count.
	/// For example, price 50 and 3 perks per pack with a count of 2 give a price of 100 and 6
	/// perks.
	/// </summary>
	private void TryPurchasePerks(EPerkType perkType, int perksPacksCount, Action callbackOnSuccess = null){		
		ShopItem item = ShopData<PerkShopData>.Instance.GetSufficientShopItem((int)perkType);
		
		if ( item != null ) {
			
			// The price and reward count are cast to int before multiplying, so any fraction in
			// the pack values is dropped.
			ShopItem packItem = new ShopItem( ((int)item.price) * perksPacksCount, item.title, item.moneyType);
			
			packItem.reward 						= new RewardItem();
			packItem.reward.rewardType 				= item.reward.rewardType;
			packItem.reward.rewardEntityType 		= item.reward.rewardEntityType;
			packItem.reward.rewardEntityCount 		= ((int)item.reward.rewardEntityCount) * perksPacksCount;
			
			if ( UserData.Instance.HasEnoughMoneyFor(packItem) ) {
			
				UserData.Instance.Purchase(packItem);
	
				// Runs after Purchase so the refreshed table and money display show the new
				// balance.
				ProcessPerksPurchaseCompleted(perkType);
	
				// One purchase event is logged per pack, so buying 3 packs logs 3 events.
				for (int i = 0; i < perksPacksCount; i++) {
					StatisticsManager.Instance.TrackEvent (StatisticsEventsNames.BuyPerkName (perkType),
					                                       null,
					                                       StatisticFlags.GoogleEventEssential | StatisticFlags.MIXPANEL);
				}

				if ( callbackOnSuccess != null ) {
					callbackOnSuccess();
				}	
			}
			else {
				// Without enough money, a retry with the same perk and count is stored in
				// OnInAppPurchasedAction and an in-app purchase is suggested for the pack price.
				OnInAppPurchasedAction = () => {
					TryPurchasePerks( perkType, perksPacksCount);

					if ( callbackOnSuccess != null ) {
						callbackOnSuccess();
					}	
				};
				
				SuggestInAppPurchase((int)packItem.price, packItem.moneyType, true);
			}
		}
		else {

			// Without a shop item, a store product for this perk type is looked up and bought with
			// quantity 1, and the success callback is stored. If no product matches, nothing
			// happens.
			InAppPurchaseProduct product = InAppPurchasesManager.GetSufficientProduct(ERewardType.PERK, new List<int>() { (int)perkType }, 0);

			if( product != null ) {

				OnInAppPurchasedAction = () => {

					if ( callbackOnSuccess != null ) {
						callbackOnSuccess();
					}	

				};

				InAppPurchasesManager.PurchaseProductById (product.StoreProductId, 1);
			}
		}
	}

	/// <summary>
	/// Restores the banner, plays the buy sound and refreshes the table and money. It then
	/// activates the bought perk in the first empty slot, if there is one, and updates the first
	/// slot that now holds that perk type. Finally it clears currentPerkSlotId.
	/// </summary>
	protected void ProcessPerksPurchaseCompleted(EPerkType perkType) {
		
		TryShowBottomBanner();
		
		AudioManager.PlaySfx2dClip (ResourcesStrings.sfx_buySkin, 0f, -1f);
		
		perksLobbyWidget.UpdatePerksTable();
		MoneyModalWindowUIManager.Instance.UpdateMoneyCount (true, EMoneyType.SOFT, 0f);
		
		for (int i = 0; i < PerkData.Instance.PerkSlots.Count; i++) {
			PerkSlot slot = PerkData.Instance.PerkSlots[i];
			if (slot.CurrentPerkType == EPerkType.UNDEFINED) {
				PerkData.Instance.ActivatePerk (slot.Id, perkType);
				break;
			}
		}
		
		for (int i = 0; i < PerkData.Instance.PerkSlots.Count; i++) {
			PerkSlot slot = PerkData.Instance.PerkSlots[i];
			if (slot.CurrentPerkType == perkType) {
				perksLobbyWidget.UpdateSlot(slot.Id, true);
				break;
			}
		}
		
		currentPerkSlotId = -1;

	}

	protected override void OnInAppPurchaseCompleted (InAppPurchaseProduct purchaseProduct)
	{		
		base.OnInAppPurchaseCompleted ( purchaseProduct );

		// Only a purchase whose store product id matches an offer product changes the weapon or
		// skin. Comparison is by string.Compare, equal at 0.
		foreach ( InAppPurchaseProduct p in PackOfferData.Instance.OffersInAppsProducts.Values ) {

			if ( string.Compare (p.StoreProductId, purchaseProduct.StoreProductId) == 0) {

				bool hasWeaponInOffers = false;
				bool hasSkinInOffers = false;

				// Only the first weapon reward and the first skin reward of the offer become
				// current, because the two flags stop later rewards of the same kind.
				for (int i = 0; i < p.rewardsProfit.Count; i++) {
					if ( p.rewardsProfit[i].rewardType == ERewardType.WEAPON && !hasWeaponInOffers ) {
						WeaponData.Instance.CurrentWeapon = (EWeaponType)p.rewardsProfit[i].rewardEntityType;
						hasWeaponInOffers = true;
					}
					if ( p.rewardsProfit[i].rewardType == ERewardType.SKIN && !hasSkinInOffers ) {
						SkinData.Instance.CurrentSkin = (ESkinType)p.rewardsProfit[i].rewardEntityType;
						hasSkinInOffers = true;
					}
					
					if ( hasSkinInOffers || hasWeaponInOffers ) {
						SwitchToDefaultState();	
					}
				}

				// The search stops at the first matching offer.
				break;
			}
		}

		// The banner is retried after every completed purchase, offer or not.
		TryShowBottomBanner();
	}

	protected override void OnInAppPurchaseCanceled ()
	{
		// Canceled and failed purchases also bring the banner back.
		base.OnInAppPurchaseCanceled ();
		
		TryShowBottomBanner();
	}

	protected override void OnInAppPurchaseFailed ()
	{
		base.OnInAppPurchaseFailed ();

		TryShowBottomBanner();
	}

    private void OnOfferInAppPurchaseOpened()
    {
        TryHideBottomBanner();
    }

    private void OnOfferInAppPurchaseCompleted()
    {
        // Hiding and then showing re-checks the banner after an offer purchase, including the
        // state of the purchases panel.
        TryHideBottomBanner();
        TryShowBottomBanner();
    }

    private void OnOfferInAppPurchaseClosed(int keyPressedIndex)
    {
        // Index 0 leaves the banner hidden; any other closing button brings it back.
        if (keyPressedIndex != 0)
        {
            TryShowBottomBanner();
        }
    }

    private void OnPerkBuyAlertView(int keyPressed)
    {
        // Index 0 buys the count chosen in the popup for the slot selected in the widget. Other
        // buttons only restore the banner.
        if (keyPressed == 0)
        {
            currentPerkSlotId = perksLobbyWidget.SelectedSlotId;
			TryPurchasePerks(buyPerkType, countPerksPacks, null);
        }
		else {
			TryShowBottomBanner();
		}
		// The pack count goes back to 1 after each answer, so the next popup starts at a single
		// pack.
		countPerksPacks = 1;
		// Cleared so a later popup cannot reuse this perk.
		buyPerkType = EPerkType.UNDEFINED;
    }


	/// <summary>
	/// Same buy popup, opened from the Start suggestion. Buying starts the game through the success
	/// callback; any other answer starts it at once.
	/// </summary>
	private void OnPerkBuySuggestionAlertView(int keyPressed) {

		if (keyPressed == 0) {
			TryPurchasePerks(buyPerkType, countPerksPacks, () => {
				StartGameButton(startButtonGameMode);				
			});
		}
		else {
			StartGameButton(startButtonGameMode);				
		}
		countPerksPacks = 1;
		buyPerkType = EPerkType.UNDEFINED;
	}

	private void OnPerkBuyAlertViewCountChanged(int perksPacksCount)
	{
		// Counts below 1, and int.MaxValue itself, are ignored and the previous count is kept. For
		// example, 0 keeps 1 and 4 sets 4.
		countPerksPacks = (perksPacksCount < 1 || perksPacksCount >= int.MaxValue) ? countPerksPacks : perksPacksCount;
	}
	
	/// <summary>
	/// Logs a general event and a per-perk event, stores the reward kind and the perk, then loads a
	/// video. The perk count rises in OnRewardedVideoFinished.
	/// </summary>
	private void OnPerkAdWatching(EPerkType perkType)
	{
		StatisticsManager.Instance.TrackEvent ("AdsRewardablePerks", null, StatisticFlags.ALL);

		switch (perkType) {
			case EPerkType.SuperArmor:
			StatisticsManager.Instance.TrackEvent ("SuperArmorPerksForAdPressed", null, StatisticFlags.ALL);
				break;
			case EPerkType.SuperHealthRegen:
				StatisticsManager.Instance.TrackEvent ("SuperHealthRegenPerksForAdPressed", null, StatisticFlags.ALL);
				break;
			case EPerkType.SuperPowerIncrease:
				StatisticsManager.Instance.TrackEvent ("SuperPowerIncreasePerksForAdPressed", null, StatisticFlags.ALL);
				break;
		}	
		
		videoAdType = EAdType.PerkBuy;
		videoAdPerkType = perkType;
			
		TryToShowRewardableVideoAd(); 
	

	}
	protected override void OnBuyItemWithHardInstedOfSoftAlertView (int pressedButtonIndex)
	{
		base.OnBuyItemWithHardInstedOfSoftAlertView (pressedButtonIndex);


		// A non-zero button brings the banner back; index 0 leaves it hidden.
		if ( pressedButtonIndex != 0 ) {
			TryShowBottomBanner();
		}
	}

	protected override void OnSuggestInAppPurchaseAlertView (int pressedButtonIndex)
	{
		base.OnSuggestInAppPurchaseAlertView (pressedButtonIndex);

		if ( pressedButtonIndex != 0 ) {
			TryShowBottomBanner();
		}
     }

	protected override void OnSuggestOpenInAppPurchasesShopAlertView (int pressedButtonIndex)
	{
		base.OnSuggestOpenInAppPurchasesShopAlertView (pressedButtonIndex);

		if ( pressedButtonIndex != 0 ) {
			TryShowBottomBanner();
		}
	}
	
	/// <summary>
	/// Opens the upgrade URL constant and reloads the scene whichever button was pressed.
	/// </summary>
	private void OnUpgradeAlertView(int indexButton) {
        Application.OpenURL(GameConstants.UpgradeBuildURL);
		ScreensManager.Instance.ReloadScene ();
	}

	private void OnShowBoostSuggestEventAlertView(int buttonIndex)
	{
		// Index 0 (No) starts the game without a boost. Any other index loads the boost video, and
		// the game then starts from OnRewardableVideoAdClosed or OnRewardAdNotAvailableAlertView.
		if ( buttonIndex == 0 ) {
			StatisticsManager.Instance.TrackEvent ("AdsRewardableSuggestBoostClickedNo", null, StatisticFlags.ALL);

			StartGameButton (startButtonGameMode);
		}
		else {
			StatisticsManager.Instance.TrackEvent ("AdsRewardableSuggestBoostClickedYes", null, StatisticFlags.ALL);

			videoAdType = EAdType.SuggestBoostType;
			TryToShowRewardableVideoAd ();
		}
	}

	private void OnShowPerkSuggestEventAlertView(int buttonIndex)
	{
		if ( buttonIndex == 0 ) {

			StatisticsManager.Instance.TrackEvent ("ClickedYesPopupSuggestPerks", null, StatisticFlags.ALL);

			// The perks table opens at the first empty slot, or with -1 if no slot is empty.
			int emtySlotId = -1;
			for (int i = 0; i < PerkData.Instance.PerkSlots.Count; i++) {
				PerkSlot slot = PerkData.Instance.PerkSlots[i];
				if (slot.CurrentPerkType == EPerkType.UNDEFINED) {
					emtySlotId = slot.Id;
					break;
				}
			}
			perksLobbyWidget.ShowPerksTable( emtySlotId );

			TryShowBottomBanner ();
		}
		else {
			StatisticsManager.Instance.TrackEvent ("ClickedYesPopupSuggestPerks", null, StatisticFlags.ALL);

			StartGameButton (startButtonGameMode);
		}
	}

	private void OnMoreMoneyForAdSuggestEventAlertView(int buttonIndex)
	{
		
		// Only index 0 loads the money video; the other answer just logs.
		if ( buttonIndex == 0 ) {
			StatisticsManager.Instance.TrackEvent ("AdsRewardableMoreMoneyClickedYes", null, StatisticFlags.ALL);
			
			videoAdType = EAdType.RewardMoreMoneyType;

			TryToShowRewardableVideoAd();
		}
		else {
			StatisticsManager.Instance.TrackEvent ("AdsRewardableMoreMoneyClickedNo", null, StatisticFlags.ALL);
		}
	}
	
	private void OnGotMoreMoneytEventAlertView(int buttonIndex)
	{
		// Refreshes the money display once the reward alert is answered.
		MoneyModalWindowUIManager.Instance.UpdateMoneyCount (true, EMoneyType.SOFT, 0f);
	}

	protected void OnUserConfirmiSmartNewsReview() 
	{
		// The screen reloads only when the review reward is a skin.
		if ( AdsData.Instance.smartNewsReviewReward.rewardType == ERewardType.SKIN ) {
			ScreensManager.Instance.ReloadScreen ();
		}	
	}
	
	// Rewardable video ads
	private void TryToShowRewardableVideoAd()
	{
		UILoadingIndicatorFactory.Show (true, true, null);
		
		// Callbacks are attached before loading starts. They are removed on the not-loaded or
		// closed callback.
		SetRewardableVideoCallbacks ();
		
		AdvertiseManager.Instance.TryToLoadRewardableVideoAd ();
	}
	
	protected override void OnRewardableVideoAdLoaded ()
	{
		base.OnRewardableVideoAdLoaded ();
		
		// The video is shown as soon as it loads; the loading indicator stays up until the close
		// callback.
		AdvertiseManager.Instance.ShowRewardableVideoAd ();
	}
	
	protected override void OnRewardableVideoAdNotLoaded ()
	{
		base.OnRewardableVideoAdNotLoaded ();
		
		UILoadingIndicatorFactory.Hide ();
		
		RemoveRewardableVideoCallbacks ();
		
		// The not-available alert's answer reaches OnRewardAdNotAvailableAlertView, which still
		// starts the game for a pending boost offer.
		ShowRewardAdNotAvailableAlert ();	
	}

	protected override void OnRewardedVideoFinished (int amount, string name )
	{
		// Grants the reward chosen by videoAdType. A boost weapon is stored and shown on the
		// model, a money reward counts the view before it is claimed, and a perk reward raises the
		// count by the ad reward for that perk. A missing perk item gets nothing.
		base.OnRewardedVideoFinished (amount, name);
		
		// BOOSTS
		if ( videoAdType == EAdType.SuggestBoostType ) {
			
			WeaponData.Instance.StartBoostWeaponType = startBoostRandom;
			
			ChangeWeaponOnModel (WeaponData.Instance.StartBoostWeaponType);
		}
		else if ( videoAdType == EAdType.RewardMoreMoneyType ) {
			
			AdsData.Instance.IncrementAdViews ( EAdType.RewardMoreMoneyType );
			
			// The view is counted first, so the button check already sees the new count.
			EnableMoreMoneyButtonIfPossible ();

            AdsData.Instance.MoreMoneyForAdRewardItem.Claim();
		}
		else if ( videoAdType == EAdType.PerkBuy ) {

			PerkItem perkItem = PerkData.Instance.GetPerk(videoAdPerkType);
			
			if ( perkItem != null ) { 
				perkItem.Count += AdsData.Instance.GetPerkAdReward(videoAdPerkType);
			}
		}
	}
	
	protected override void OnRewardableVideoAdClosed ()
	{
		base.OnRewardableVideoAdClosed ();
		
		UILoadingIndicatorFactory.Hide ();
		
		RemoveRewardableVideoCallbacks ();
		
		// The follow-up runs only if the video was watched to the end. For money, a reward count
		// of 1 uses the MoreMoneyGot1 text and any other count the plural text, formatted with
		// that count.
		if ( AdvertiseManager.Instance.RewardableVideoAdFinished ) {
			
			// BOOSTS
			if ( videoAdType == EAdType.SuggestBoostType ) {

				StartGameButton(startButtonGameMode);
			}
			if ( videoAdType == EAdType.RewardMoreMoneyType ) {
				string title		= GameStrings.GetLocalizedString ( GameStrings.MoreMoneyGotTitle);
				string message		= string.Format (GameStrings.GetLocalizedString  ((int)AdsData.Instance.MoreMoneyForAdRewardItem.rewardEntityCount == 1 ? GameStrings.MoreMoneyGot1 : GameStrings.MoreMoneyGotMore1) , 
				                                      (int)AdsData.Instance.MoreMoneyForAdRewardItem.rewardEntityCount);
				string btnTitle		= GameStrings.GetLocalizedString (GameStrings.Common_Ok);
				
				UIMessageAlertViewController.ShowTextButtonsAlert (title, message, btnTitle, null, gameObject, "OnGotMoreMoneytEventAlertView", null, 
				                                                   true, false);
			}
			else if ( videoAdType == EAdType.PerkBuy ) {

				PerkItem perkItem = PerkData.Instance.GetPerk(videoAdPerkType);
				
				if ( perkItem != null ) {

					perksLobbyWidget.UpdatePerksTable();
					
					// Updates the remembered slot if one is set; otherwise the widget's own slot
					// update runs.
					if(currentPerkSlotId != -1) {
						perksLobbyWidget.UpdateSlot(currentPerkSlotId, false );
					}else{
						perksLobbyWidget.UpdateSlot(false);
					}
					
					// If the buy popup is still the current alert, it switches to the available
					// state and animates the new count over 0.5.
					UIPerkBuyAlertView alert = UIAlertViewFactory.CurrentAlert as UIPerkBuyAlertView;
					
					if ( alert ) { 
						alert.SwitchToAvailableState();
						alert.UpdatePerksCount( perkItem.Count, true, 0.5f);
					}
				}
			}
		}
	}
	
	protected override void OnRewardAdNotAvailableAlertView(int indexButton) {

		// BOOSTS
		if ( videoAdType == EAdType.SuggestBoostType ) {
			
			// Only a boost offer has a follow-up here; other reward types just close.
			StartGameButton (startButtonGameMode);
		}
	}
	
	// Interstitial ads
	private void TryToShowInterstitialAd()
	{
		// Same order as the rewardable video: the indicator shows, callbacks are attached, then
		// loading starts.
		UILoadingIndicatorFactory.Show (true, true, null);
		
		SetInterstitialAdCallbacks ();
		
		AdvertiseManager.Instance.TryToLoadInterstitialAd ();
	}
	
	protected override void OnInterstitialAdLoaded ()
	{
		base.OnInterstitialAdLoaded ();
		
		AdvertiseManager.Instance.ShowInterstitialAd ();
	}
	
	protected override void OnInterstitialAdNotLoaded ()
	{
		base.OnInterstitialAdNotLoaded ();
		
		UILoadingIndicatorFactory.Hide ();
		
		RemoveInterstitialAdCallbascks ();

		// If no interstitial loads, the lobby is still set up, so the screen does not stay hidden.
		SetupLobby ();
	}
	
	
	protected override void OnInterstitialAdClosed ()
	{
		base.OnInterstitialAdClosed ();
		
		// The interstitial view is counted only after it has been shown and closed, not when
		// loading fails.
		AdsData.Instance.IncrementAdViews ( EAdType.Interstitial );
		
		UILoadingIndicatorFactory.Hide ();
		
		RemoveInterstitialAdCallbascks ();

		SetupLobby ();
	}
	
	#endregion
}
