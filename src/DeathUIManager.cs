/*
 * Drives the screen shown after the local player dies. It reads who or what killed the player from
 * the screen's passed parameters and shows a 3D killer model, the killer's name, and any emote
 * that killer sends. It then lays out boosts, weapons, tasks and the revive button for the last
 * game mode. In FFA, Killing Tram and TDM a countdown hands Revive to the label. Purchases, perk
 * prompts and the exit warning pause that countdown, and the alert and in-app callbacks resume it.
 * Manual revives go through CheckPerks, which may first offer to buy a used-up perk; buyPerkType
 * and countPerksPacks carry that choice between the alert callbacks. Bottom-banner ads rescale the
 * layout per mode, and listeners are attached and detached in matching pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SyvaNix.Common;
using Extensions;

/// <summary>
/// Death ui manager.
/// </summary>
public class DeathUIManager : ScreenUIManager
{
	#region const
	/// <summary>
	/// Prefab ID handed to ResourcesStrings.GetPrefabPath to pick the killer model when the death
	/// came from the environment.
	/// </summary>
	public const int BARREL_PREFAB_ID = 128;
	#endregion

	#region inspector variables

	[SerializeField]
	protected BoostsUIController boostsController;
	[SerializeField]
	protected WeaponsUIController weaponsUIController;
	[SerializeField]
	protected UISprite weaponsBgUISprite;
	[SerializeField]
	protected GameObject selectedWeaponTickGameObject;
	/// <summary>
	/// Local positions for the revive button: the default one is applied by the FFA and TDM states,
	/// the sandbox one by SwitchToSandboxState.
	/// </summary>
	[SerializeField]
	protected Vector3 reviveButtonDefaultPosition = Vector3.zero;
	[SerializeField]
	protected Vector3 reviveButtonSandboxPosition = Vector3.zero;
	[SerializeField]
	protected UIButtonExt reviveButton;
	[SerializeField]
	protected UIAnchor2D reviveButtonXUIAnchor2D;
	[SerializeField]
	protected UIAnchor2D reviveButtonYUIAnchor2D;
	[SerializeField]
	protected UIButtonExt exitButton;
	[SerializeField]
	protected UIAnchor2D[] designAnchors;
	[SerializeField]
	protected UICountdownLabel countdownLabel;
	[SerializeField]
	protected Color exitCountdownColor = Color.red;
	[SerializeField]
	protected Color respawnCountdownColor = Color.yellow;
	[SerializeField]
	protected Transform killer3dModelAnchor;
	[SerializeField]
	protected Transform killerGroupTransfrorm;
	[SerializeField]
	protected PrefabInstance killerPrefabInstance;
	[SerializeField]
	protected UILabel killedByTextLabel;
	[SerializeField]
	protected UILabel killerNameLabel;
	[SerializeField]
	protected UISprite killerKingIconSprite;
	/// <summary>
	/// Scale and group height chosen in DoOnEnable by whether the killer is a king; with these
	/// defaults a king is drawn at 0.9 scale and the killer group moves from y -255 down to -292.
	/// </summary>
	[SerializeField]
	protected Vector3 killerDefaultScale = Vector3.one;
	[SerializeField]
	protected Vector3 killerKingScale = Vector3.one * 0.9f;
	[SerializeField]
	protected float killerDefaultPositionY = -255f;
	[SerializeField]
	protected float killerKingPositionY = -292f;
	[SerializeField]
	protected UISprite killerSmile;
	[SerializeField]
	protected UITweener killerSmileTweener;
	[SerializeField]
	protected UITasksWidget tasksUIWidget;

	/// <summary>
	/// Local positions of the weapons list, applied by SwitchToFFAState and SwitchToTDMState
	/// respectively.
	/// </summary>
	[SerializeField]
	protected Vector3 weaponsUIControllerFFAPosition = Vector3.zero;
	[SerializeField]
	protected Vector3 weaponsUIControllerTDMPosition = Vector3.zero;

	/// <summary>
	/// Per-mode layout data read by the redesign methods: scale factors, groups to scale, and
	/// revive button Y offsets with and without the bottom banner.
	/// </summary>
	[SerializeField]
	protected DeathUIManagerFFARedesign deathUIManagerFFARedesign;
	[SerializeField]
	protected DeathUIManagerTDMRedesign deathUIManagerTDMRedesign;
	[SerializeField]
	protected DeathUIManagerSBRedesign deathUIManagerSBRedesign;
	[SerializeField]
	protected UIWidget centerGroupUIWidget;
	[SerializeField]
	protected UIAnchor2D centerGroupUIAnchor2D;

	[SerializeField]
	protected Camera weapon3dCamera;

	#endregion

	#region variables
	/// <summary>
	/// Perk offered by the buy alert that CheckPerks opens; read by OnPerkBuyAlertView and set back
	/// to UNDEFINED after each answer.
	/// </summary>
	private EPerkType buyPerkType = EPerkType.UNDEFINED;
	/// <summary>
	/// Number of packs chosen in the perk buy alert; changed only through
	/// OnPerkBuyAlertViewCountChanged and multiplied into price and reward in TryPurchasePerks.
	/// </summary>
	private int countPerksPacks = 1;
	/// <summary>
	/// Player ID of the current killer, or -1 when the death was not by a player; ShowSmile shows
	/// an emote only when its sender matches this value.
	/// </summary>
	private int killerId = -1;
	#endregion

	#region unity

	#endregion

	#region inherited methods

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void DoOnEnable()
	{
		// Cleared on every show, so an emote from the previous killer is ignored until the player
		// branch below stores the new killer.
		killerId = -1;
		NGUITools.SetActive(GameLogic.Instance.gameObject, true);

		LeaderboardModalWindowUIManager.Instance.Hide();

		TutorialUIManager.Instance.Hide();
		// The emote starts hidden and faded out; ShowSmile turns it back on when the killer sends
		// one.
		NGUITools.SetActive(killerSmileTweener.gameObject, false);
		FadeGameObject(killerSmileTweener.gameObject, true, false, true, 0.01f);

		base.DoOnEnable();

		UILoadingIndicatorFactory.Hide();

		// Exactly one of the isKilledBy keys is expected. The checks run in the order player,
		// zombie, environment, so a player key wins if several are present.
		Dictionary<string, object> passedParams = ScreensManager.Instance.CurrentScreenDescription.PassedParams;

		string killerCause = string.Empty;
		string title = string.Empty;
		bool isKing = false;

		// A player death also requires killerNickname (string), killerIsKing (bool), killerModelId
		// (int) and killerWeaponType (EWeaponType); a missing key or a wrong type throws at the
		// lookup or cast.
		if (passedParams.ContainsKey("isKilledByPlayer"))
		{
			killerCause = GameStrings.GetLocalizedString(GameStrings.Death_KilledByHumanText);

			// NGUI color markup draws the nickname in red and closes the color with [-].
			title = string.Format("[ff0000]{0}[-]", (string)passedParams["killerNickname"]);

			isKing = (bool)passedParams["killerIsKing"];
			// The killer ID comes from GameLogic, not from the passed parameters, and an emote
			// already stored there is replayed at once.
			killerId = GameLogic.Instance.KillerId;
			if (GameLogic.Instance.KillerSmile != ESmileType.None)
			{
				ShowSmile(GameLogic.Instance.KillerSmile, killerId);
			}

			int playerModelId = (int)passedParams["killerModelId"];

			EWeaponType playerWeaponType = (EWeaponType)passedParams["killerWeaponType"];

			// The model path uses the WOMAN role with the killer's skin. The check below skips all
			// model setup when no instance object exists.
			killerPrefabInstance.PrefabPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.WOMAN, (ESkinType)playerModelId);

			if (killerPrefabInstance.instanceGameObject)
			{
				HumanAnimatorController humanAnimatorController = killerPrefabInstance.instanceGameObject.GetComponent<HumanAnimatorController>();

				if (humanAnimatorController)
				{
					humanAnimatorController.ShowWeapon(playerWeaponType);

					if (humanAnimatorController.currentWeaponController)
					{
						// Moves the weapon to the model's layer so both are drawn by the same
						// camera.
						NGUITools.SetLayer(humanAnimatorController.currentWeaponController.CachedGameObject, humanAnimatorController.CachedGameObject.layer);

						if (humanAnimatorController.currentWeaponController.weaponAnimator)
						{
							// Freezes the weapon's idle animation and plays its idle sound at 0.6
							// volume.
							humanAnimatorController.currentWeaponController.weaponAnimator.StopIdle();
							humanAnimatorController.currentWeaponController.weaponAnimator.SetIdleAudioSourceVolume(0.6f);
						}
					}

					// Example: for a king the scale becomes killerKingScale and the group's Y
					// becomes killerKingPositionY, while its X and Z are kept.
					killerPrefabInstance.CachedTransform.localScale = isKing ? killerKingScale : killerDefaultScale;
					killerGroupTransfrorm.localPosition = new Vector3(killerGroupTransfrorm.localPosition.x, isKing ? killerKingPositionY : killerDefaultPositionY, killerGroupTransfrorm.localPosition.z);


					if (isKing)
					{
						humanAnimatorController.ShowKing(false);
					}
					else
					{
						humanAnimatorController.HideKing();
					}	
				}
			}
		}
		else
			if (passedParams.ContainsKey("isKilledByZombie"))
			{
				// Zombie and environment deaths set no killer ID and leave isKing false, so the
				// king icon stays hidden and emotes are ignored.
				killerCause = GameStrings.GetLocalizedString(GameStrings.Death_KilledByZombieText);
				title = GameStrings.GetLocalizedString(GameStrings.Death_KilledByZombieTitle);

				killerPrefabInstance.PrefabPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.Zombie, ESkinType.NONE);
			}
			else if (passedParams.ContainsKey("isKilledByEnvironment"))
			{
				killerCause = GameStrings.GetLocalizedString(GameStrings.Death_KilledByEnvironmentText);
				title = GameStrings.GetLocalizedString(GameStrings.Death_KilledByEnvironmentTitle);

				killerPrefabInstance.PrefabPath = ResourcesStrings.GetPrefabPath(EObjectType.ENVIRONMENT, BARREL_PREFAB_ID);
			}

		// If none of the keys matched, both labels get empty text and the killer prefab path keeps
		// whatever it held before.
		killedByTextLabel.InitializeLabelWithTextSafely(killerCause);
		killerNameLabel.InitializeLabelWithTextSafely(title);

		NGUITools.SetActive(killerKingIconSprite.cachedGameObject, isKing);

		reviveButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Death_ReviveButtonTitle)); 

		// Modes not listed here switch no state, so the widgets keep the visibility from the last
		// time the screen was shown.
		switch (GameStatisticsData.Instance.LastGameMode)
		{
		case EGameModeType.Sandbox:
			SwitchToSandboxState();
			break;
		case EGameModeType.FreeForAll:
		case EGameModeType.KillingTram:
			SwitchToFFAState();
			break;
		case EGameModeType.TeamDeathMatch:
			SwitchToTDMState();
			break;
		}

		// Runs after the state switch, because the banner layout overrides the scales and the
		// revive button offset that the layout depends on.
		TryShowBottomBanner();

		// The root scale and anchors are refreshed first so the bounds measured below reflect this
		// frame's layout. Null entries in designAnchors are skipped.
		mRoot.UpdateScale(true);
		if (designAnchors != null && designAnchors.Length > 0)
		{
			for (int i = 0; i < designAnchors.Length; i++)
			{
				if (designAnchors[i])
				{
					designAnchors[i].Update();
				}
			}
		}
		reviveButtonYUIAnchor2D.Update();

		centerGroupUIWidget.UpdateAnchors();
		centerGroupUIAnchor2D.Update();

		// Bounds of the weapons background relative to this screen, used to fit the 3D weapon
		// view.
		Bounds modelBounds = NGUIMath.CalculateRelativeWidgetBounds(CachedTransform, weaponsBgUISprite.transform);
		Setup3DCamera(modelBounds);
	}

	/// <summary>
	/// Chooses the layout by whether an interstitial or banner may be shown, and only then asks the
	/// ad manager for the banner. It is also called again when the in-app shop closes.
	/// </summary>
	private void TryShowBottomBanner()
	{
		if (AdsData.Instance.CanShowInterstitialOrBanner)
		{
			RedesignWithBottomBanner(GameStatisticsData.Instance.LastGameMode);
			AdvertiseManager.Instance.TryToShowBottomBanner();
		}
		else
		{
			RedesignWithoutBottomBanner(GameStatisticsData.Instance.LastGameMode);
		}
	}

	/// <summary>
	/// The switch reads LastGameMode directly; the only caller passes that same value. Sandbox only
	/// moves the revive button, while FFA and TDM also shrink their groups.
	/// </summary>
	private void RedesignWithBottomBanner(EGameModeType gameModeType)
	{
		switch (GameStatisticsData.Instance.LastGameMode)
		{
		case EGameModeType.Sandbox:
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerSBRedesign.bottomBannerRespawnBtnAnchorOffsetY);
			break;
		case EGameModeType.FreeForAll:
		case EGameModeType.KillingTram:
			// Example: a scalingForBottomBanner of 0.8 gives (0.8, 0.8, 0.8) for the boost models,
			// the weapon models and every non-null FFA group.
			Vector3 redesignedScaleFFA = Vector3.one * deathUIManagerFFARedesign.scalingForBottomBanner;
			boostsController.Set3dModelsScale(redesignedScaleFFA);
			weaponsUIController.Set3dModelsScale(redesignedScaleFFA);
			for (int i = 0; i < deathUIManagerFFARedesign.scalingGroupsForBottomBanner.Length; i++)
			{
				if (deathUIManagerFFARedesign.scalingGroupsForBottomBanner[i])
				{
					deathUIManagerFFARedesign.scalingGroupsForBottomBanner[i].localScale = redesignedScaleFFA;
				}
			}
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerFFARedesign.bottomBannerReviveBtnOffsetYFFAPosition);
			break;
		case EGameModeType.TeamDeathMatch:
			Vector3 redesignedScaleTDM = Vector3.one * deathUIManagerTDMRedesign.scalingForBottomBanner;
			for (int i = 0; i < deathUIManagerTDMRedesign.scalingGroupsForBottomBanner.Length; i++)
			{
				if (deathUIManagerTDMRedesign.scalingGroupsForBottomBanner[i])
				{
					deathUIManagerTDMRedesign.scalingGroupsForBottomBanner[i].localScale = redesignedScaleTDM;
				}
			}
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerTDMRedesign.bottomBannerRespawnBtnAnchorOffsetY);
			break;
		}
	}

	/// <summary>
	/// Undoes RedesignWithBottomBanner by putting the same groups back to scale one and applying
	/// the default revive offsets.
	/// </summary>
	private void RedesignWithoutBottomBanner(EGameModeType gameModeType)
	{
		switch (GameStatisticsData.Instance.LastGameMode)
		{
		case EGameModeType.Sandbox:
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerSBRedesign.defaultRespawnBtnAnchorOffsetY);
			break;
		case EGameModeType.FreeForAll:
		case EGameModeType.KillingTram:
			boostsController.Set3dModelsScale(Vector3.one);
			weaponsUIController.Set3dModelsScale(Vector3.one);
			for (int i = 0; i < deathUIManagerFFARedesign.scalingGroupsForBottomBanner.Length; i++)
			{
				if (deathUIManagerFFARedesign.scalingGroupsForBottomBanner[i])
				{
					deathUIManagerFFARedesign.scalingGroupsForBottomBanner[i].localScale = Vector3.one;
				}
			}
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerFFARedesign.defaultReviveBtnOffsetYFFAPosition);
			break;
		case EGameModeType.TeamDeathMatch:
			for (int i = 0; i < deathUIManagerTDMRedesign.scalingGroupsForBottomBanner.Length; i++)
			{
				if (deathUIManagerTDMRedesign.scalingGroupsForBottomBanner[i])
				{
					deathUIManagerTDMRedesign.scalingGroupsForBottomBanner[i].localScale = Vector3.one;
				}
			}
			reviveButtonYUIAnchor2D.pixelOffset = new Vector2(reviveButtonYUIAnchor2D.pixelOffset.x, deathUIManagerTDMRedesign.defaultRespawnBtnAnchorOffsetY);
			break;
		}
	}

	/// <summary>
	/// Hides the banner that TryShowBottomBanner may have shown, so it does not stay over the next
	/// screen.
	/// </summary>
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		AdvertiseManager.Instance.HideBottomBanner();
	}

	#region Simple state machine
	/// <summary>
	/// Sandbox has no countdown, exit button, boosts or weapon list, so the player leaves only
	/// through the revive button; the task list is shown instead.
	/// </summary>
	[ContextMenu("SwitchToSandboxState")]
	private void SwitchToSandboxState()
	{
		MoneyModalWindowUIManager.Instance.Hide();
		UserStatsModalWindowUIManager.Instance.Hide();
		
		NGUITools.SetActive(boostsController.gameObject, false);
		NGUITools.SetActive(weaponsUIController.gameObject, false);
		NGUITools.SetActive(selectedWeaponTickGameObject, false);
		NGUITools.SetActive(countdownLabel.gameObject, false);

		NGUITools.SetActive(exitButton.gameObject, false);

		NGUITools.SetActive(tasksUIWidget.gameObject, true);
		tasksUIWidget.Setup(TasksManager.Tasks);

		// Centers the revive button horizontally, where the FFA and TDM states anchor it to the
		// right.
		reviveButtonXUIAnchor2D.side = UIAnchor.Side.Center;
		reviveButton.transform.localPosition = reviveButtonSandboxPosition;
	}

	[ContextMenu("SwitchToTDMState")]
	private void SwitchToTDMState()
	{
		if (boostsController)
		{
			NGUITools.SetActive(boostsController.gameObject, false);
		}

		NGUITools.SetActive(weaponsUIController.gameObject, true);
		weaponsUIController.CachedTransform.localPosition = weaponsUIControllerTDMPosition;

		if (Application.isPlaying)
		{
			if (weaponsUIController)
			{
				List<EWeaponType> weapons = new List<EWeaponType>();
				foreach (int weapon in WeaponData.Instance.CurrentUnlockedWeapons) 
				{
					weapons.Add((EWeaponType)weapon);
				}

				// The comparator puts CurrentWeapon first. List.Sort is not stable, so the order
				// among the other weapons is not guaranteed to follow CurrentUnlockedWeapons.
				weapons.Sort((x, y) =>
				             { 
								if (y == WeaponData.Instance.CurrentWeapon)
									return 1;
								else
									if (x == WeaponData.Instance.CurrentWeapon)
										return -1;
									else
										return 0;
				             });

				// Fills the list before selecting, so the selection can find the current weapon
				// among the new entries.
				weaponsUIController.UpdateWithData(weapons);
				weaponsUIController.SelectWeapon(WeaponData.Instance.CurrentWeapon);
			}

			// show user stats UI
			UserStatsModalWindowUIManager.Instance.ShowExperienceData();
			// Brings up the money panel, with its add-money button, and refreshes its count for
			// the in-app flows below.
			MoneyModalWindowUIManager.Instance.Show();
			MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
			MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
		}

		NGUITools.SetActive(selectedWeaponTickGameObject, true);

		reviveButtonXUIAnchor2D.side = UIAnchor.Side.Right;

		reviveButton.transform.localPosition = reviveButtonDefaultPosition;

		NGUITools.SetActive(tasksUIWidget.gameObject, false);

		exitButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Death_ExitButtonTitle));

		NGUITools.SetActive(countdownLabel.gameObject, true);
		if (Application.isPlaying)
		{
			// Counts down from 9 in steps of 1 second, with a connection check and Revive handed
			// to the label. Pausing and resuming this label is how every popup below holds back
			// the automatic revive.
			countdownLabel.StartCountdown(9, 1f, () => SmartFoxConnection.IsConnected, Revive);
		}
	}

	[ContextMenu("SwitchToFFAState")]
	private void SwitchToFFAState()
	{
		if (boostsController)
		{
			NGUITools.SetActive(boostsController.gameObject, true);

			if (Application.isPlaying)
			{
				List<ShopItem> startWeaponShopItems = ShopData<StartBoostShopData>.Instance.ShopItems;
				// Drops every boost whose reward weapon type was bought during the last game; a
				// null or empty UsedBoostsLastGame removes nothing.
				startWeaponShopItems.RemoveAll(si => 
				                               GameStatisticsData.Instance.UsedBoostsLastGame != null && 
				               					GameStatisticsData.Instance.UsedBoostsLastGame.Count > 0 && 
				               					GameStatisticsData.Instance.UsedBoostsLastGame.Contains((EWeaponType)si.reward.rewardEntityType));

				boostsController.UpdateWithData(startWeaponShopItems);
			}
		}

		NGUITools.SetActive(weaponsUIController.gameObject, true);
		weaponsUIController.CachedTransform.localPosition = weaponsUIControllerFFAPosition;


		if (Application.isPlaying)
		{
			if (weaponsUIController)
			{
				List<EWeaponType> weapons = new List<EWeaponType>();
				foreach (int weapon in WeaponData.Instance.CurrentUnlockedWeapons) 
				{
					weapons.Add((EWeaponType)weapon);
				}
				
				weapons.Sort((x, y) =>
				             { 
									if (y == WeaponData.Instance.CurrentWeapon)
										return 1;
									else
										if (x == WeaponData.Instance.CurrentWeapon)
											return -1;
										else
											return 0;
				});
				
				weaponsUIController.UpdateWithData(weapons);
				weaponsUIController.SelectWeapon(WeaponData.Instance.CurrentWeapon);
			}

			// show user stats UI
			UserStatsModalWindowUIManager.Instance.ShowExperienceData();
			MoneyModalWindowUIManager.Instance.Show();
			MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
			MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
		}


		NGUITools.SetActive(selectedWeaponTickGameObject, true);

		reviveButtonXUIAnchor2D.side = UIAnchor.Side.Right;
		
		reviveButton.transform.localPosition = reviveButtonDefaultPosition;

		NGUITools.SetActive(tasksUIWidget.gameObject, false);

		exitButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Death_ExitButtonTitle));

		NGUITools.SetActive(countdownLabel.gameObject, true);

		if (Application.isPlaying)
		{
			countdownLabel.StartCountdown(9, 1f, () => SmartFoxConnection.IsConnected, Revive);
		}
	}
	#endregion

	/// <summary>
	/// Every attach here is undone in RemoveAllEventListeners, including the null-guarded
	/// controller delegates, so the two lists must change together.
	/// </summary>
	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();

		MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
		MessageSystem.AttachListener<OnGameBreakMessage>(OnGameBreak);
		MessageSystem.AttachListener<OnRecieveSmileMessage>(OnRecieveSmile);
		
		MoneyModalWindowUIManager.Instance.onInAppPurchasesClosedDelegates += OnInAppPurchasesClosed;
		MoneyModalWindowUIManager.Instance.onInAppPurchasesOpenedDelegates += OnInAppPurchasesOpened;

		if (boostsController)
		{
			boostsController.onPurchaseButtonClickDelegates += OnPurchaseStartWeaponButtonClick;
		}

		if (weaponsUIController)
		{
			weaponsUIController.onSelectButtonClickDelegate += OnPlayerWeaponSelected;
		}
	}

	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();

		MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
		MessageSystem.DetachListener<OnGameBreakMessage>(OnGameBreak);
		MessageSystem.DetachListener<OnRecieveSmileMessage>(OnRecieveSmile);

		MoneyModalWindowUIManager.Instance.onInAppPurchasesClosedDelegates -= OnInAppPurchasesClosed;
		MoneyModalWindowUIManager.Instance.onInAppPurchasesOpenedDelegates -= OnInAppPurchasesOpened;

		if (boostsController)
		{
			boostsController.onPurchaseButtonClickDelegates -= OnPurchaseStartWeaponButtonClick;
		}
		
		if (weaponsUIController)
		{
			weaponsUIController.onSelectButtonClickDelegate -= OnPlayerWeaponSelected;
		}
	}

	/// <summary>
	/// Maps the break reason to a localized message; any error string other than the two known ones
	/// gets the common message.
	/// </summary>
	private void OnGameBreak(OnGameBreakMessage message)
	{
		string errorAVTitle = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
		
		string errorString;
		
		switch (message.error)
		{
		case "CONNECTION_NOT_ESTABILISHED":
			errorString = GameStrings.GetLocalizedString(GameStrings.SFS_InitErrorAV_Message);
			break;
		case "CONNECTION_LOST":
			errorString = GameStrings.GetLocalizedString(GameStrings.Connection_LostError);
			break;
		default:
			errorString = GameStrings.GetLocalizedString(GameStrings.SFS_CommonErrorAV_Message);
			break;
		}
		
		string continueString = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
		
		DestroyConnectionAndAlertUser(errorAVTitle,
		                              errorString,
		                              continueString);
	}

	/// <summary>
	/// Moves to the end-game screen with no delay as soon as the game ends, even mid-countdown.
	/// </summary>
	private void OnGameEnded(OnGameEndedMessage message)
	{
		const float screenChangeIntrval = 0f;

		ScreensManager.Instance.PushEndGameScreen(screenChangeIntrval);
	}

	private void OnRecieveSmile(OnRecieveSmileMessage message)
	{
		ShowSmile(message.type, message.sender);
	}

	/// <summary>
	/// Emotes from anyone but the stored killer are ignored. Each emote makes the widget visible,
	/// picks the sprite, fades in and replays the tween from its start.
	/// </summary>
	private void ShowSmile(ESmileType type, int playerId)
	{
		if (killerId == playerId)
		{
			NGUITools.SetActive(killerSmileTweener.gameObject, true);
			// A smile type with no entry in SmileSpritesDictionary throws here.
			killerSmile.spriteName = SmilesData.SmileSpritesDictionary[type];
			killerSmile.MakePixelPerfect();
			FadeGameObject(killerSmileTweener.gameObject, false, false, true, 0.2f);
			if (killerSmileTweener != null)
			{
				killerSmileTweener.ResetToBeginning();
				killerSmileTweener.PlayForward();
			}
		}
	}

	public void OnPurchaseStartWeaponButtonClick(ShopItem shopItem)
	{
		TryPurchaseStartWeapon(shopItem);
	}

	/// <summary>
	/// Taps on locked weapons are ignored, so CurrentWeapon stays an unlocked weapon.
	/// </summary>
	public void OnPlayerWeaponSelected(EWeaponType weapon)
	{
		if (WeaponData.Instance.IsWeaponUnlocked(weapon))
		{
			WeaponData.Instance.CurrentWeapon = weapon;
			weaponsUIController.SelectWeapon(weapon);
		}
	}

	/// <summary>
	/// The countdown is paused first so it cannot revive the player while the purchase or the
	/// in-app offer is in progress.
	/// </summary>
	private void TryPurchaseStartWeapon(ShopItem shopItem)
	{
		countdownLabel.Pause();

		if (UserData.Instance.HasEnoughMoneyFor(shopItem))
		{
			UserData.Instance.Purchase(shopItem);
			MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
			
			const float screenChangeTime = 0f;
			// A boost bought with enough money returns straight to GameUI, then records the boost
			// so the next FFA death screen leaves it out of the list.
			ScreensManager.Instance.PopToScreen("GameUI", screenChangeTime, 0.5f, addToStackIfNotContains: true);

			GameStatisticsData.Instance.UsedBoostsLastGame.Add((EWeaponType)shopItem.reward.rewardEntityType);
		}
		else
		{
			// Without enough money the retry is stored, and the in-app offer asks for the item's
			// price; the countdown stays paused until an alert handler resumes it.
			OnInAppPurchasedAction = () => TryPurchaseStartWeapon(shopItem);
			SuggestInAppPurchase((int)shopItem.price, shopItem.moneyType);
		}
	}

	/// <summary>
	/// The revive button goes through CheckPerks, while the countdown calls Revive directly and
	/// skips the perk offer.
	/// </summary>
	public void OnReviveButton()
	{
		if (this.CheckPerks())
		{
			Revive();
		}
	}

	/// <summary>
	/// Pauses the countdown, then returns to GameUI only while the game is running and the local
	/// player is dead; otherwise it stays here with the countdown paused.
	/// </summary>
	private void Revive()
	{
		countdownLabel.Pause();

		if (GameLogic.Instance.State == EGameLogicState.Gaming && GameLogic.Instance.CachedUserPlayerController.isDead)
		{
			const float screenChangeIntrval = 0f;
			ScreensManager.Instance.PopToScreen("GameUI", screenChangeIntrval, 0.5f, addToStackIfNotContains: true);
		}
	}

	/// <summary>
	/// Returns false after opening the buy alert for the first equipped perk that has run out, but
	/// only when that ad type may be shown. Example: slots A (3 left) and B (0 left, ad allowed)
	/// reset the ad views at A, then open the alert for B.
	/// </summary>
	private bool CheckPerks() 
	{	
		if (PerkData.Instance.PerkSlots != null && PerkData.Instance.PerkSlots.Count > 0)
		{
			for (int i = 0; i < PerkData.Instance.PerkSlots.Count; i++)
			{
				PerkSlot perkSlot = PerkData.Instance.PerkSlots[i];
				if (perkSlot.CurrentPerkType != EPerkType.UNDEFINED)
				{
					int perkCount = PerkData.Instance.GetPerksCount(perkSlot.CurrentPerkType);
					if (perkCount == 0)
					{
						if (AdsData.Instance.CanShowAd(EAdType.AfterAllPerksAreUsedUpBeforeRespawn))
						{
							buyPerkType = perkSlot.CurrentPerkType;
							string buyAlertViewButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Play);
							// The answer and count callbacks are passed by method name, so
							// renaming OnPerkBuyAlertView or OnPerkBuyAlertViewCountChanged breaks
							// them.
							UIPerkBuyAlertView.ShowAlert(perkSlot.CurrentPerkType, gameObject, buyAlertViewButtonTitle, "OnPerkBuyAlertView", "OnPerkBuyAlertViewCountChanged");
							countdownLabel.Pause();
							
							return false;
						}
					}
					else
					{
						// An equipped perk with charges left resets the ad-view counter for this
						// ad type.
						AdsData.Instance.ResetAdViews(EAdType.AfterAllPerksAreUsedUpBeforeRespawn);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Button 0 buys countPerksPacks packs of the offered perk; any other button revives without
	/// buying.
	/// </summary>
	private void OnPerkBuyAlertView(int keyPressed)
	{
		if (keyPressed == 0)
		{
			TryPurchasePerks(buyPerkType, countPerksPacks);
		}
		else
		{
			Revive();
		}
		// The pack count goes back to 1 after each answer, so the next popup starts at a single
		// pack.
		countPerksPacks = 1;
		this.buyPerkType = EPerkType.UNDEFINED;
	}

	private void OnPerkBuyAlertViewCountChanged(int perksPacksCount)
	{
		// Counts from 1 up to int.MaxValue - 1 are taken; anything else keeps the previous count.
		// Example: 0 leaves a count of 3 at 3.
		countPerksPacks = (perksPacksCount >= 1 && perksPacksCount < int.MaxValue) ? perksPacksCount : countPerksPacks;
	}

	/// <summary>
	/// Builds one combined shop item with price and reward multiplied by the pack count, and
	/// revives after a successful purchase.
	/// </summary>
	private void TryPurchasePerks(EPerkType perkType, int perksPacksCount)
	{
		ShopItem shopItem = ShopData<PerkShopData>.Instance.GetSufficientShopItem((int)perkType);

		if (shopItem != null)
		{
			// Example: a price of 50 with a reward of 2 perks, times 3 packs, gives a price of 150
			// for 6 perks. The price is cast to int before the multiply, and in the default
			// unchecked context a very large count wraps the int product.
			ShopItem updatedShopItemConsideringCount = new ShopItem((int)shopItem.price * perksPacksCount, shopItem.title, shopItem.moneyType);
			updatedShopItemConsideringCount.reward =  new RewardItem();
			updatedShopItemConsideringCount.reward.rewardType = shopItem.reward.rewardType;
			updatedShopItemConsideringCount.reward.rewardEntityType = shopItem.reward.rewardEntityType;
			updatedShopItemConsideringCount.reward.rewardEntityCount = (int)shopItem.reward.rewardEntityCount * perksPacksCount;

			if (UserData.Instance.HasEnoughMoneyFor(updatedShopItemConsideringCount))
			{
				UserData.Instance.Purchase(updatedShopItemConsideringCount);
				MoneyModalWindowUIManager.Instance.UpdateMoneyCount();

				// One analytics event is sent per pack, so 3 packs send 3 identical events.
				for (int i = 0; i < perksPacksCount; i++)
				{
					StatisticsManager.Instance.TrackEvent(StatisticsEventsNames.BuyPerkName(perkType), null, StatisticFlags.GoogleEventEssential | StatisticFlags.MIXPANEL);	
				}

				Revive();
			}
			else
			{
				// The retry keeps the same perk and pack count, so a top-up repeats the purchase
				// unchanged.
				OnInAppPurchasedAction = () => TryPurchasePerks(perkType, perksPacksCount);
				SuggestInAppPurchase((int)updatedShopItemConsideringCount.price, updatedShopItemConsideringCount.moneyType);
			}
		}
		else
		{
			// When no shop item offers this perk, a store product granting it is bought and Revive
			// runs afterwards; with no such product nothing happens and the countdown stays
			// paused.
			OnInAppPurchasedAction = Revive;
			InAppPurchaseProduct sufficientProduct = InAppPurchasesManager.GetSufficientProduct(ERewardType.PERK, new List<int>(){(int)perkType});
			if (sufficientProduct != null)
			{
				InAppPurchasesManager.PurchaseProductById(sufficientProduct.StoreProductId);
			}
		}
	}

	public void OnExitButton()
	{
		Exit();
	}

	/// <summary>
	/// Pauses the countdown and warns before leaving. With no soft or hard profit this round it
	/// shows a plain message; otherwise it lists each nonzero profit.
	/// </summary>
	private void Exit()
	{
		countdownLabel.Pause();

		string title = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Title);
		string confirmButtonTitle = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Confirm);
		string cancelButtonTitle = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Cancel);
		if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] == 0
		    && GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] == 0) 
		{
			string message = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Message);
			
			UIMessageAlertViewController.ShowTextButtonsAlert(title, message, confirmButtonTitle, new string[]{cancelButtonTitle}, gameObject, "OnWarningLoseProfitAlertView", null,
			                                                  semiBackground: true, semiBackgroundClosePopup: true);
		} 
		else
		{
			List<KeyValuePair<string, string>> iconTitlePairs = new List<KeyValuePair<string, string>>();
			
			if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] != 0)
			{
				// Each pair holds the amount as text as its key and the money icon prefab path as
				// its value.
				iconTitlePairs.Add(new KeyValuePair<string, string>(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit].ToString(), ResourcesStrings.GetMoneyIconPrefabPath(EMoneyType.SOFT)));
			}
			
			if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] != 0)
			{
				iconTitlePairs.Add(new KeyValuePair<string, string>(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit].ToString(), ResourcesStrings.GetMoneyIconPrefabPath(EMoneyType.HARD)));
			}
			
			string topLabelTitle = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitValueTopAV_Message);
			string botLabelTitle = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitValueBotAV_Message);
			
			UIIconTitilePairListListAlertViewController.ShowAlert(title, topLabelTitle, botLabelTitle, iconTitlePairs.ToArray(),
			                                                      confirmButtonTitle, new string[] {cancelButtonTitle}, gameObject, "OnWarningLoseProfitAlertView", null);
		}
	}

	/// <summary>
	/// Button index 1 ends the game through GameLogic; any other index, including closing the
	/// popup, resumes the countdown.
	/// </summary>
	private void OnWarningLoseProfitAlertView(int keyPressedIndex)
	{
		if (keyPressedIndex == 1)
		{
			GameLogic.Instance.PlayerInterruptGame();
		}
		else
		{
			countdownLabel.Resume();
		}
	}
	
	/// <summary>
	/// Opening the in-app shop freezes the countdown and hides the banner so the shop is not
	/// covered.
	/// </summary>
	private void OnInAppPurchasesOpened()
	{
		countdownLabel.Pause();
		AdvertiseManager.Instance.HideBottomBanner();
	}
	
	/// <summary>
	/// Closing the shop resumes the countdown and repeats the banner check, which also reapplies
	/// the matching layout.
	/// </summary>
	private void OnInAppPurchasesClosed()
	{
		countdownLabel.Resume();
		TryShowBottomBanner();
	}

	/// <summary>
	/// A canceled or failed store purchase does no more than resume the countdown after the base
	/// handling.
	/// </summary>
	protected override void OnInAppPurchaseCanceled()
	{
		base.OnInAppPurchaseCanceled();

		countdownLabel.Resume();
	}
	
	protected override void OnInAppPurchaseFailed()
	{
		base.OnInAppPurchaseFailed();

		countdownLabel.Resume();
	}

	protected override void OnSuggestInAppPurchaseAlertView(int pressedButtonIndex)
	{
		base.OnSuggestInAppPurchaseAlertView(pressedButtonIndex);

		// Only button index 1 resumes the countdown here; other answers leave it paused for
		// whatever flow the base handler starts.
		if (pressedButtonIndex == 1)
		{
			countdownLabel.Resume();
		}
	}

	protected override void OnInAppPurchasesNotAvailableAlertView(int pressedButtonIndex)
	{
		base.OnInAppPurchasesNotAvailableAlertView(pressedButtonIndex);

		// If the in-app panel is still open, the countdown stays paused until
		// OnInAppPurchasesClosed resumes it.
		if (!MoneyModalWindowUIManager.Instance.InAppPurchasesPanelVisible)
		{
			countdownLabel.Resume();
		}
	}

	protected override void OnBuyItemWithHardInstedOfSoftAlertView(int pressedButtonIndex)
	{
		base.OnBuyItemWithHardInstedOfSoftAlertView(pressedButtonIndex);

		if (pressedButtonIndex == 1)
		{
			countdownLabel.Resume();
		}
	}

	protected override void OnSuggestOpenInAppPurchasesShopAlertView(int pressedButtonIndex)
	{
		base.OnSuggestOpenInAppPurchasesShopAlertView(pressedButtonIndex);

		if (pressedButtonIndex == 1)
		{
			countdownLabel.Resume();
		}
	}
	#endregion
}
