/*
 * Runs the in-match HUD. It reacts to game messages from MessageSystem and, each frame, reads the
 * user's HumanPlayerController to sync the weapon icon, ammo label, boost and cooldown fills,
 * stamina bar, joysticks and off-screen pointers. DoOnEnable starts with most HUD pieces hidden,
 * and DoUpdate reveals them once a non-spectator user player exists. Every PlayerController in the
 * world gets a pooled stats widget, kept in playersStatsUI, which world add/remove messages keep
 * in step and DoOnDisable empties back into the pools. A lag-wave coroutine, crown and evacuation
 * pointers, and an exit confirmation alert complete the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using UnityEngine;

using Facebook.Unity;


using Extensions;

public class GameUIManager : ScreenUIManager
{
    #region Public Variables

    /// <summary>
    /// Weapon frame halves; hidden on enable and shown by DoUpdate only while a non-spectator user
    /// player exists.
    /// </summary>
    public GameObject weaponUIFrameBack;
    public GameObject weaponUIFrameFront;
    /// <summary>
    /// Shows "loaded/magazine" only for weapons with magazine reload.
    /// </summary>
    public UILabel shootCountLabel;
    public UISprite shootCooldownSprite;
    public UISprite boostCountdownSprite;
    /// <summary>
    /// Two icon holders, one for hand weapons and one for others; DoUpdate keeps at most one of
    /// them active and sets its PrefabPath to the current weapon's 3D icon.
    /// </summary>
    public PrefabInstance handWeapon3dIconPrefabInstance;
    public PrefabInstance nonHandWeapon3dIconPrefabInstance;
    public UIProgressBar staminaBar;
    /// <summary>
    /// Stamina bar tint while stamina is above the player's baseStamina; criticalStaminaLevelColor
    /// is used at or below it.
    /// </summary>
    public Color normalStaminaLevelColor = Color.white;
    public Color criticalStaminaLevelColor = Color.white;

    [SerializeField]
    private AimUIController aimUIController;
    public UIButtonExt sprintButton;

    [SerializeField]
    private UIButtonExt exitUIButtonExt;
    [SerializeField]
    private UITasksWidget tasksUIWidget;

    /// <summary>
    /// Inactive in-scene templates; pool instances are cloned from them and parented under the
    /// template's parent.
    /// </summary>
    public GameObject npcStatsUIPrefab;
    public GameObject pcStatsUIPrefab;

    /// <summary>
    /// Template cloned once per money pickup by OnAddMoney; each clone destroys itself after its
    /// fade.
    /// </summary>
    public UIBonusMoney bonusMoneyPrefab;

    public GameObject killedOtherPlayerPrefab;

    /// <summary>
    /// Template for the evacuation pointer; the live instance is created lazily by UpdatePointer
    /// and stored in evacpointUIPointer.
    /// </summary>
    [SerializeField]
    private GameObject evacpointPointerPrefab;
    private UIPointer evacpointUIPointer;

    /// <summary>
    /// Template for the crown pointer; its single instance is created lazily and reused for every
    /// crown and king update.
    /// </summary>
    [SerializeField]
    private GameObject crownPointerPrefab;
    private UIPointer crownUIPointer;

    /// <summary>
    /// Parent of the lag wave objects; shown only while the lag range index is at its maximum.
    /// </summary>
    [SerializeField]
    private Transform maxLagIndicatorGroupTransform;
    #endregion

    #region Private Variables

    [SerializeField]
    private Camera m3DCamera;
    [SerializeField]
    private Camera mBackCamera;

    /// <summary>
    /// Cached UICamera of mBackCamera, fetched on first use.
    /// </summary>
    private UICamera mUIBackCamera;
    private UICamera UIBackCamera
    {
        get
        {
            // Unity's bool conversion treats a destroyed component as false, so a destroyed cache
            // is fetched again instead of being used.
            mUIBackCamera = mUIBackCamera ? mUIBackCamera : mBackCamera.GetComponent<UICamera>();
            return mUIBackCamera;
        }
    }

    /// <summary>
    /// Separate pools for NPC and human stats widgets; RemovePlayerStatsUI returns a widget to the
    /// pool that matches its runtime type.
    /// </summary>
    private GameObjectsPool<PlayerStatsUIController> npcStatsUIPool = new GameObjectsPool<PlayerStatsUIController>();
    private GameObjectsPool<HumanPlayerStatsUIController> pcStatsUIPool = new GameObjectsPool<HumanPlayerStatsUIController>();
    /// <summary>
    /// Live stats widget for each player in the world; the same object is the key for later removal
    /// and for smile updates.
    /// </summary>
    private Dictionary<PlayerController, PlayerStatsUIController> playersStatsUI = new Dictionary<PlayerController, PlayerStatsUIController>();

    private JoysticksBasedGameControlls joysticksControlls;
    private JoysticksBasedGameControlls JoysticksControlls
    {
        get
        {
            // Resolved lazily from GameLogic, because the input controller may not exist yet when
            // this screen is created.
            joysticksControlls = joysticksControlls ? joysticksControlls : GameLogic.Instance.inputControllsController;
            return joysticksControlls;
        }
    }
    /// <summary>
    /// Makes the joystick resize in DoOnEnable happen once per component lifetime, not on every
    /// enable.
    /// </summary>
    private bool isDoneScalingJoystics;

    /// <summary>
    /// Wave objects lit in order by ShowMaxLagIndicatorWavesAnimations; their list order sets the
    /// animation order.
    /// </summary>
    [SerializeField]
    private List<Transform> maxLagIndicatorWaves = new List<Transform>();
    /// <summary>
    /// Running wave coroutine, or null; a non-null value is what stops UpdateLagIndicator from
    /// starting a second one.
    /// </summary>
    private Coroutine lagIndicatorCoroutine;
    #endregion

    #region Event Listeners

    /// <summary>
    /// Each listener attached here has a matching detach in RemoveAllEventListeners, so adding a
    /// handler means adding it to both methods.
    /// </summary>
    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();

        MessageSystem.AttachListener<OnPlayerWeaponChangedMessage>(OnWeaponChanged);

        MessageSystem.AttachListener<OnPlayerReviveMessage>(OnPlayerRevive);

        MessageSystem.AttachListener<OnGameStartedMessage>(OnGameStarted);
        MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.AttachListener<OnGameBreakMessage>(OnGameBreak);

        MessageSystem.AttachListener<OnRoundStartedMessage>(OnRoundStarted);

        MessageSystem.AttachListener<OnMoneyUpdatedMessage>(OnAddMoney);

        MessageSystem.AttachListener<OnEvacPointActivatedMessage>(OnEvacPointActivated);

        MessageSystem.AttachListener<OnAchievementComboCompletedMessage>(OnAchievementComboCompleted);
        MessageSystem.AttachListener<OnAchievementKillStrikeCompletedMessage>(OnAchievementKillStrikeCompleted);

        MessageSystem.AttachListener<OnPlayerKilledByZombieMessage>(OnPlayerKilledByZombie);
        MessageSystem.AttachListener<OnPlayerKilledByEnvironmentMessage>(OnPlayerKilledByEnvironment);
        MessageSystem.AttachListener<OnPlayerKilledByPlayerMessage>(OnPlayerKilledByPlayer);
        MessageSystem.AttachListener<OnKilledPlayerMessage>(OnKilledOtherPlayer);

        MessageSystem.AttachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
        MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);

        MessageSystem.AttachListener<OnAddMMOItemObjectToGameWorldMessage>(OnAddMMOItemObjectToGameWorld);
        MessageSystem.AttachListener<OnRemoveMMOItemObjectFromGameWorldMessage>(OnRemoveMMOItemObjectFromGameWorld);

        MessageSystem.AttachListener<OnCrownPositionUpdatedMessage>(OnCrownPositionUpdate);
        MessageSystem.AttachListener<OnCrownDisappearMessage>(OnCrownDisappear);

        MessageSystem.AttachListener<OnKingDeathMessage>(OnKingDeath);
        MessageSystem.AttachListener<OnKingAppearMessage>(OnKingAppear);
    }

    /// <summary>
    /// Mirror of SetupAllEventListners; a handler left attached would keep receiving messages after
    /// the screen is torn down.
    /// </summary>
    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();

        MessageSystem.DetachListener<OnPlayerWeaponChangedMessage>(OnWeaponChanged);

        MessageSystem.DetachListener<OnPlayerReviveMessage>(OnPlayerRevive);

        MessageSystem.DetachListener<OnGameStartedMessage>(OnGameStarted);
        MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.DetachListener<OnGameBreakMessage>(OnGameBreak);


        MessageSystem.DetachListener<OnRoundStartedMessage>(OnRoundStarted);

        MessageSystem.DetachListener<OnMoneyUpdatedMessage>(OnAddMoney);

        MessageSystem.DetachListener<OnEvacPointActivatedMessage>(OnEvacPointActivated);

        MessageSystem.DetachListener<OnAchievementComboCompletedMessage>(OnAchievementComboCompleted);
        MessageSystem.DetachListener<OnAchievementKillStrikeCompletedMessage>(OnAchievementKillStrikeCompleted);

        MessageSystem.DetachListener<OnPlayerKilledByZombieMessage>(OnPlayerKilledByZombie);
        MessageSystem.DetachListener<OnPlayerKilledByEnvironmentMessage>(OnPlayerKilledByEnvironment);
        MessageSystem.DetachListener<OnPlayerKilledByPlayerMessage>(OnPlayerKilledByPlayer);
        MessageSystem.DetachListener<OnKilledPlayerMessage>(OnKilledOtherPlayer);

        MessageSystem.DetachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
        MessageSystem.DetachListener<OnTaskCompletedMessage>(OnTaskCompleted);

        MessageSystem.DetachListener<OnAddMMOItemObjectToGameWorldMessage>(OnAddMMOItemObjectToGameWorld);
        MessageSystem.DetachListener<OnRemoveMMOItemObjectFromGameWorldMessage>(OnRemoveMMOItemObjectFromGameWorld);

        MessageSystem.DetachListener<OnCrownPositionUpdatedMessage>(OnCrownPositionUpdate);
        MessageSystem.DetachListener<OnCrownDisappearMessage>(OnCrownDisappear);

        MessageSystem.DetachListener<OnKingDeathMessage>(OnKingDeath);
        MessageSystem.DetachListener<OnKingAppearMessage>(OnKingAppear);
    }

    #endregion

    /// <summary>
    /// Resets the HUD to a hidden start state, then registers stats UI for players already in the
    /// world. The loading indicator shown at the end is hidden again by OnPlayerRevive.
    /// </summary>
    protected override void DoOnEnable()
    {
        AdsData.Instance.ResetAdViews(EAdType.Interstitial);

        // The game logic object must be active before the joystick and world lookups below read
        // from it.
        NGUITools.SetActive(GameLogic.Instance.gameObject, true);

        MoneyModalWindowUIManager.Instance.Hide();
        UserStatsModalWindowUIManager.Instance.Hide();
        TutorialUIManager.Instance.Hide();
        base.DoOnEnable();

        ShowUIExceptLeaderboardUI();

        // The stats and pointer templates stay inactive; only clones made from them are shown.
        NGUITools.SetActive(this.npcStatsUIPrefab.gameObject, false);
        NGUITools.SetActive(this.pcStatsUIPrefab.gameObject, false);

        NGUITools.SetActive(this.evacpointPointerPrefab, false);
        NGUITools.SetActive(this.crownPointerPrefab, false);

        NGUITools.SetActive(this.tasksUIWidget.gameObject, false);

        // The weapon frames, icons and stamina bar start hidden; DoUpdate shows them once a valid
        // user player exists.
        NGUITools.SetActive(this.weaponUIFrameFront, false);
        NGUITools.SetActive(this.weaponUIFrameBack, false);

        NGUITools.SetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject, false);
        NGUITools.SetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject, false);

        aimUIController.HideAim();

        NGUITools.SetActive(this.staminaBar.gameObject, false);
        //update the sprint button title
        sprintButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Game_SprintButtonTitle));
        if (JoysticksControlls)
        {
            NGUITools.SetActive(JoysticksControlls.movementJoystick.gameObject, true);
            // Both joysticks get a fixed 0.6 scale in X and Y while keeping their Z scale; the
            // flag keeps a later enable from applying it again.
            if (!isDoneScalingJoystics)
            {
                float scale = 0.6f;
                this.JoysticksControlls.movementJoystick.transform.localScale = new Vector3(scale, scale, this.JoysticksControlls.movementJoystick.transform.localScale.z);
                scale = 0.6f;
                this.JoysticksControlls.aimJoystick.transform.localScale = new Vector3(scale, scale, this.JoysticksControlls.aimJoystick.transform.localScale.z);
                isDoneScalingJoystics = true;
            }
        }

        NGUITools.SetActive(bonusMoneyPrefab.gameObject, false);

        // The exit button is hidden in Sandbox and Training and shown in every other mode.
        NGUITools.SetActive(exitUIButtonExt.gameObject, GameStatisticsData.Instance.LastGameMode != EGameModeType.Sandbox && GameStatisticsData.Instance.LastGameMode != EGameModeType.Training);


        // Builds stats UI for players already present, so coverage does not depend only on later
        // add messages.
        foreach (var item in GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values)
        {
            PlayerController player = item as PlayerController;
            if (player != null)
            {
                AddPlayerStatsUI(player);
            }
        }

        // Clears any lag animation left from before; UpdateLagIndicator starts it again if lag is
        // still at its maximum.
        NGUITools.SetActive(this.maxLagIndicatorGroupTransform.gameObject, false);
        if (this.lagIndicatorCoroutine != null)
        {
            StopCoroutine(this.lagIndicatorCoroutine);
        }
        this.lagIndicatorCoroutine = null;

        UILoadingIndicatorFactory.Show(true, true, null);

        // Returning from the death screen triggers a revive request, whose revive message then
        // finishes setup through OnPlayerRevive.
        if (ScreensManager.Instance.CurrentScreenDescription.PrevScreenName == UIScreenType.DeathUI.ToString())
        {
            GameLogic.Instance.PlayerRevive();
        }

    }

    /// <summary>
    /// Returns every stats widget to its pool when the screen goes away.
    /// </summary>
    protected override void DoOnDisable()
    {
        base.DoOnDisable();

        // ToList copies the keys, because RemovePlayerStatsUI removes from the dictionary and
        // changing it while enumerating its live Keys would throw.
        foreach (PlayerController playerController in playersStatsUI.Keys.ToList())
        {
            RemovePlayerStatsUI(playerController);
        }
    }

    /// <summary>
    /// Per-frame HUD sync, driven by polling the user's controller. Each SetActive is guarded by a
    /// GetActive check, so state changes only when it differs.
    /// </summary>
    protected override void DoUpdate()
    {
        base.DoUpdate();

        HumanPlayerController controller = GameLogic.Instance.CachedUserPlayerController;
        // Spectators and the time before the user player exists get none of the weapon, pointer or
        // stamina updates below.
        if (controller != null && !controller.isSpectator)
        {
            if (!NGUITools.GetActive(this.weaponUIFrameBack))
            {
                NGUITools.SetActive(this.weaponUIFrameBack, true);
            }
            if (!NGUITools.GetActive(this.weaponUIFrameFront))
            {
                NGUITools.SetActive(this.weaponUIFrameFront, true);
            }

            // With a weapon and alive, the icon, boost, ammo and cooldown widgets are shown as
            // needed; otherwise the else branch hides all five of them.
            if (controller.HasWeapon && !controller.isDead)
            {
                PrefabInstance weapon3dIconPrefabInstance = null;
                if (controller.CurrentWeaponController != null)
                {
                    if (controller.CurrentWeaponController.IsHandWeapon)
                    {
                        if (!NGUITools.GetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject))
                        {
                            NGUITools.SetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject, true);
                        }
                        if (NGUITools.GetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject))
                        {
                            NGUITools.SetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject, false);
                        }
                        weapon3dIconPrefabInstance = this.handWeapon3dIconPrefabInstance;
                    }
                    else
                    {
                        if (!NGUITools.GetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject))
                        {
                            NGUITools.SetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject, true);
                        }
                        if (NGUITools.GetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject))
                        {
                            NGUITools.SetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject, false);
                        }
                        weapon3dIconPrefabInstance = this.nonHandWeapon3dIconPrefabInstance;
                    }

                    // The icon path follows currentWeaponType, so the PrefabPath assignment is
                    // repeated every frame.
                    string prefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath(controller.currentWeaponType);

                    weapon3dIconPrefabInstance.PrefabPath = prefabPath;
                }

                if (controller.IsBoosted)
                {
                    if (!NGUITools.GetActive(this.boostCountdownSprite.cachedGameObject))
                    {
                        NGUITools.SetActive(this.boostCountdownSprite.cachedGameObject, true);
                    }
                    // The fill runs down as the boost elapses; for example, progress 0.25 gives a
                    // fill of 0.75.
                    boostCountdownSprite.fillAmount = 1.0f - controller.BoostCountdownProgress;
                }
                else
                {
                    if (NGUITools.GetActive(this.boostCountdownSprite.cachedGameObject))
                    {
                        NGUITools.SetActive(this.boostCountdownSprite.cachedGameObject, false);
                    }
                }

                if (controller.HasWeaponWithMagazineReload)
                {
                    if (!NGUITools.GetActive(this.shootCountLabel.cachedGameObject))
                    {
                        NGUITools.SetActive(this.shootCountLabel.cachedGameObject, true);
                    }

                    // While the cooldown is under way the label reads zero, for example "0/30"
                    // during a reload of a 30-round magazine. Once progress reaches 1 it shows
                    // ShootCount, for example "12/30".
                    if (controller.ShootCooldownProgress < 1)
                    {
                        shootCountLabel.InitializeLabelWithTextSafely(string.Format("0/{0}", controller.MagazineSize));
                    }
                    else
                    {
                        shootCountLabel.InitializeLabelWithTextSafely(string.Format("{0}/{1}", controller.ShootCount, controller.MagazineSize));
                    }
                }
                else
                {
                    if (NGUITools.GetActive(this.shootCountLabel.cachedGameObject))
                    {
                        NGUITools.SetActive(this.shootCountLabel.cachedGameObject, false);
                    }
                }

                if (controller && controller.CurrentWeaponController && controller.CurrentWeaponController.ShowShootCooldown)
                {
                    if (!NGUITools.GetActive(shootCooldownSprite.cachedGameObject))
                    {
                        NGUITools.SetActive(shootCooldownSprite.cachedGameObject, true);
                    }
                    // Same countdown fill as the boost: a progress of 0.3 leaves 0.7 of the sprite
                    // filled.
                    shootCooldownSprite.fillAmount = 1 - controller.ShootCooldownProgress;
                }
                else
                {
                    if (NGUITools.GetActive(shootCooldownSprite.cachedGameObject))
                    {
                        NGUITools.SetActive(shootCooldownSprite.cachedGameObject, false);
                    }
                }
            }
            else
            {
                if (NGUITools.GetActive(this.boostCountdownSprite.cachedGameObject))
                {
                    NGUITools.SetActive(this.boostCountdownSprite.cachedGameObject, false);
                }
                if (NGUITools.GetActive(this.shootCooldownSprite.cachedGameObject))
                {
                    NGUITools.SetActive(this.shootCooldownSprite.cachedGameObject, false);
                }
                if (NGUITools.GetActive(this.shootCountLabel.cachedGameObject))
                {
                    NGUITools.SetActive(this.shootCountLabel.cachedGameObject, false);
                }
                if (NGUITools.GetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject))
                {
                    NGUITools.SetActive(this.handWeapon3dIconPrefabInstance.CachedGameObject, false);
                }
                if (NGUITools.GetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject))
                {
                    NGUITools.SetActive(this.nonHandWeapon3dIconPrefabInstance.CachedGameObject, false);
                }
            }

            // Pointers are moved only while their component is enabled, which UpdatePointer sets
            // from the activation flag.
            if (evacpointUIPointer && evacpointUIPointer.enabled)
            {
                evacpointUIPointer.UpdatePointer();
            }
            if (crownUIPointer && crownUIPointer.enabled)
            {
                crownUIPointer.UpdatePointer();
            }

            if (!NGUITools.GetActive(staminaBar.gameObject))
            {
                NGUITools.SetActive(staminaBar.gameObject, true);
            }
            // Stamina is read on a 0 to 100 scale, so 45 stamina sets the bar to 0.45.
            staminaBar.Set(controller.stamina / 100.0f, true);
            // The colour switch is a strict comparison: stamina equal to baseStamina already uses
            // the critical colour.
            staminaBar.foregroundWidget.color = controller.stamina > GameLogic.Instance.CachedUserPlayerSFSStaticData.baseStamina ? this.normalStaminaLevelColor : this.criticalStaminaLevelColor;

        }

        // Runs for spectators too, since it only needs a controller; dead or evacuated players
        // lose both joysticks.
        if (JoysticksControlls && controller)
        {
            //aimJoystick
            if (JoysticksControlls.aimJoystick != null)
            {
                // The aim joystick shows when the player is alive, not evacuated and has a weapon,
                // and either the current weapon aims or no weapon controller is set.
                NGUITools.SetActive(JoysticksControlls.aimJoystick.gameObject, !controller.isDead && !controller.isEvacuated && controller.HasWeapon && ((controller.CurrentWeaponController && controller.CurrentWeaponController.IsAimingWeapon) || !controller.CurrentWeaponController));
            }
            //movementJoystick
            if (JoysticksControlls.movementJoystick != null)
            {
                // In Training, movement stays disabled until the tutorial reaches
                // PlayerFirstSpawned.
                bool inTutorialStateJoystickDisabled = GameStatisticsData.Instance.LastGameMode == EGameModeType.Training && TutorialData.Instance.TrainingGameState < ETrainingState.PlayerFirstSpawned;
                NGUITools.SetActive(JoysticksControlls.movementJoystick.gameObject, !inTutorialStateJoystickDisabled && !controller.isDead && !controller.isEvacuated);
            }
        }
    }

    /// <summary>
    /// Runs after all Update calls of the frame. The lag check happens every frame, and the aim
    /// reticle is placed from the player's state for this frame.
    /// </summary>
    protected override void DoLateUpdate()
    {
        base.DoLateUpdate();

        UpdateLagIndicator();

        HumanPlayerController controller = GameLogic.Instance.CachedUserPlayerController;
        if (controller != null && !controller.isSpectator)
        {
            aimUIController.UpdateAim(controller);
        }
    }

    #region Lag Indicator

    /// <summary>
    /// Shows the wave animation only while connected and the lag's range index has reached
    /// GameLogic's maximum index. Any other case, including being disconnected, hides the group and
    /// stops the coroutine.
    /// </summary>
    private void UpdateLagIndicator()
    {
        bool hideLagIndicator = true;
        if (SmartFoxConnection.IsConnected)
        {
            int lagValue = SmartFoxConnection.LagValue;
            int lagRangeIndex = GameLogic.Instance.GetLagIndicatorRangeIndex(lagValue);
            if (lagRangeIndex >= GameLogic.Instance.MaxLagIndicatorRangeIndex)
            {
                // The null check keeps a single coroutine running across the frames that stay at
                // maximum lag.
                if (this.lagIndicatorCoroutine == null)
                {
                    NGUITools.SetActive(this.maxLagIndicatorGroupTransform.gameObject, true);
                    this.lagIndicatorCoroutine = StartCoroutine(ShowMaxLagIndicatorWavesAnimations());
                }
                hideLagIndicator = false;
            }
        }

        if (hideLagIndicator)
        {
            NGUITools.SetActive(this.maxLagIndicatorGroupTransform.gameObject, false);
            if (this.lagIndicatorCoroutine != null)
            {
                StopCoroutine(this.lagIndicatorCoroutine);
            }
            this.lagIndicatorCoroutine = null;
        }
    }

    /// <summary>
    /// Lights the first index waves and hides the rest, advancing index every 0.4 s. Index runs
    /// from 0 up to Count and then wraps to 0. With three waves the steps are none, one, two and
    /// three lit, a 1.6 s cycle. The loop ends when the component is disabled.
    /// </summary>
    private IEnumerator ShowMaxLagIndicatorWavesAnimations()
    {
        float delay = 0.4f;
        int index = 0;

        while (enabled)
        {
            for (int i = 0; i < maxLagIndicatorWaves.Count; i++)
            {
                if (i < index)
                {
                    NGUITools.SetActive(maxLagIndicatorWaves[i].gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(maxLagIndicatorWaves[i].gameObject, false);
                }
            }

            index++;
            // The check uses greater-than, so the all-lit step at index == Count is shown before
            // the wrap back to zero.
            if (index > maxLagIndicatorWaves.Count)
            {
                index = 0;
            }

            yield return new WaitForSeconds(delay);
        }
    }

    #endregion
    #region OnPlayerState

    /// <summary>
    /// Common entry to play state after a revive or a game start. It hides the loading indicator
    /// shown in DoOnEnable, fades the screen in, and sets up the leaderboard preview, tasks and
    /// music.
    /// </summary>
    void OnPlayerRevive(OnPlayerReviveMessage message)
    {
        UILoadingIndicatorFactory.Hide();

        ScreensManager.Instance.FadeOut(0.5f);

        // The preview leaderboard appears only in TeamDeathMatch, FreeForAll and KillingTram, and
        // is hidden in every other mode.
        switch (GameStatisticsData.Instance.LastGameMode)
        {
            case EGameModeType.TeamDeathMatch:
            case EGameModeType.FreeForAll:
            case EGameModeType.KillingTram:
                //show preview leaderboard
                LeaderboardModalWindowUIManager.Instance.Show();
                break;
            default:
                LeaderboardModalWindowUIManager.Instance.Hide();
                break;
        }

        // The task widget stays hidden from DoOnEnable until this point, and only appears when
        // tasks exist.
        if (TasksManager.HasTasks)
        {
            NGUITools.SetActive(this.tasksUIWidget.gameObject, true);
            tasksUIWidget.Setup(TasksManager.Tasks);
        }

        AudioManager.PlayBackgroundMusic(
            ResourcesStrings.sfx_gameTheme,
            5.0f,
            0.5f,
            true);

        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_beginGame);
    }

    /// <summary>
    /// The default value new OnGameStartedMessage() is legal only for a value type, so this message
    /// is a struct. The method can be called with no argument and reuses the revive path.
    /// </summary>
    void OnGameStarted(OnGameStartedMessage message = new OnGameStartedMessage())
    {
        OnPlayerRevive(new OnPlayerReviveMessage());

        // The king-round message is shown here only if the round timer is already running;
        // otherwise OnRoundStarted shows it when the round begins.
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram && GameLogic.Instance.RoundTimerStarted)
        {
            DefaultMessageUIManager.Instance.ShowMessage(GameStrings.GetLocalizedString(GameStrings.Game_KingRoundStartMessage));
        }
    }

    /// <summary>
    /// Maps the server error code to a localized text; any code other than the two listed falls
    /// back to the common error message.
    /// </summary>
    void OnGameBreak(OnGameBreakMessage message)
    {
        AudioManager.StopBackgroundMusic(3.0f);

        string title = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
        string message2;
        switch (message.error)
        {
            case "CONNECTION_NOT_ESTABILISHED":
                message2 = GameStrings.GetLocalizedString(GameStrings.SFS_InitErrorAV_Message);
                break;
            case "CONNECTION_LOST":
                message2 = GameStrings.GetLocalizedString(GameStrings.Connection_LostError);
                break;
            default:
                message2 = GameStrings.GetLocalizedString(GameStrings.SFS_CommonErrorAV_Message);
                break;
        }
        string button1Title = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

        DestroyConnectionAndAlertUser(title, message2, button1Title);

    }

    /// <summary>
    /// Ends the match UI: it stops the music, switches off the HUD cameras and marks the first-game
    /// tutorial finished, except in Sandbox and Training, and then pushes the end screen.
    /// </summary>
    void OnGameEnded(OnGameEndedMessage message)
    {
        AudioManager.StopBackgroundMusic(3.0f);

        if (GameStatisticsData.Instance.LastGameMode != EGameModeType.Sandbox &&
            GameStatisticsData.Instance.LastGameMode != EGameModeType.Training)
        {
            HideUIExceptLeaderboardUI();
        }

        if (GameStatisticsData.Instance.LastGameMode != EGameModeType.Sandbox &&
            GameStatisticsData.Instance.LastGameMode != EGameModeType.Training)
        {
            // The state is written only when it is not already FINISHED, so repeated game ends do
            // not rewrite it.
            if (TutorialData.Instance.GetTutorialState(ETutorialType.PlayFirstGameType) != ETutorialState.FINISHED)
            {
                TutorialData.Instance.SetTutorialState(ETutorialType.PlayFirstGameType, ETutorialState.FINISHED);
            }

        }

        // A user-requested interrupt opens the end screen immediately; a normal end waits 2
        // seconds.
        if(GameLogic.Instance.RoundInterruptedByUser)
        {
            ScreensManager.Instance.PushEndGameScreen(0.0f);
        }
        else
        {
            ScreensManager.Instance.PushEndGameScreen(2.0f);
        }
    }

    void OnRoundStarted(OnRoundStartedMessage message)
    {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
        {
            DefaultMessageUIManager.Instance.ShowMessage(GameStrings.GetLocalizedString(GameStrings.Game_KingRoundStartMessage));
        }
    }

    /// <summary>
    /// The three death handlers each fade out the music over 0.5 s and push the death screen that
    /// matches the cause; only the player-kill variant passes killer details.
    /// </summary>
    void OnPlayerKilledByEnvironment(OnPlayerKilledByEnvironmentMessage message)
    {
        AudioManager.StopBackgroundMusic(0.5f);
        ScreensManager.Instance.PushDeathByEnvironmentScreen();
    }

    void OnPlayerKilledByPlayer(OnPlayerKilledByPlayerMessage message)
    {
        AudioManager.StopBackgroundMusic(0.5f);
        ScreensManager.Instance.PushDeathByPlayerScreen(message.killerNickname, message.killerModelId, message.killerIsKing, message.weaponType);
    }

    void OnPlayerKilledByZombie(OnPlayerKilledByZombieMessage message)
    {
        AudioManager.StopBackgroundMusic(0.5f);
        ScreensManager.Instance.PushDeathByZombieScreen();
    }
    #endregion
    #region OnPickUpItem

    /// <summary>
    /// Plays the coin sound and spawns a floating money label. It scales from 1.75x to 0.75x over
    /// 0.4 s while rising 0.15 of camHeight over 1.1 s after a 0.4 s delay. It then fades over 0.5
    /// s after a 0.8 s delay and destroys itself.
    /// </summary>
    void OnAddMoney(OnMoneyUpdatedMessage message)
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_pickupCoin);

        float tweenDuration = 0.4f;
        float tweenDelay = 0.4f;
        float tweenDelayPos = 1.1f;
        float fakeGoneDelay = 0.8f;
        float goneTweenDuration = 0.5f;

        UIBonusMoney bonusMoney = UIBonusMoney.InstantiateUIBonusMoney(bonusMoneyPrefab);

        NGUITools.SetActive(bonusMoney.CachedGameObject, true);
        TweenScale tweenScale = UITweener.Begin<TweenScale>(bonusMoney.gameObject, tweenDuration);
        tweenScale.delay = 0.01f;
        // from and to are computed from the clone's current scale before it is set to zero, so
        // zeroing first would make both of them zero.
        tweenScale.from = bonusMoney.CachedTransform.localScale * 1.75f;
        tweenScale.to = bonusMoney.CachedTransform.localScale * 0.75f;
        tweenScale.method = UITweener.Method.EaseIn;
        // Zero scale hides the label until the scale tween starts after its 0.01 s delay.
        bonusMoney.CachedTransform.localScale = Vector3.zero;

        TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(bonusMoney.gameObject, tweenDelayPos);
        tweenPosition.delay = tweenDelay;

        tweenPosition.from = bonusMoney.CachedTransform.localPosition;
        tweenPosition.to = bonusMoney.CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;

        tweenPosition.method = UITweener.Method.EaseIn;

        bonusMoney.ShowBonusMoney(message.type, message.amount);

        // The completion delegate destroys the clone, so each pickup label lives only until its
        // fade finishes.
        FadeGameObject(bonusMoney.gameObject, true, false, true, goneTweenDuration, fakeGoneDelay, new EventDelegate(() =>
        {
            Destroy(bonusMoney.gameObject);
        }));
        
    }

    void OnKilledOtherPlayer(OnKilledPlayerMessage message)
    {
        OneKillAchievementMessageUIManager.Instance.AchievmentCompleted(message.nickname);
    }

    void OnAchievementComboCompleted(OnAchievementComboCompletedMessage message)
    {
        ComboAchievementMessageUIManager.Instance.AchievmentCompleted(message.comboKillsCount);
    }

    void OnAchievementKillStrikeCompleted(OnAchievementKillStrikeCompletedMessage message)
    {
        KillStrikeAchievementMessageUIManager.Instance.AchievmentCompleted(message.killStrikeKillsCount);
    }

    /// <summary>
    /// Only PlayerController objects get stats widgets; other world items are ignored.
    /// </summary>
    void OnAddMMOItemObjectToGameWorld(OnAddMMOItemObjectToGameWorldMessage message)
    {
        PlayerController playerController = message.cotroller as PlayerController;
        if (playerController != null)
        {
            AddPlayerStatsUI(playerController);
        }
    }

    void OnRemoveMMOItemObjectFromGameWorld(OnRemoveMMOItemObjectFromGameWorldMessage message)
    {
        PlayerController playerController = message.cotroller as PlayerController;
        if (playerController != null)
        {
            RemovePlayerStatsUI(playerController);
        }
    }

    #endregion
    #region OnWeaponState

    /// <summary>
    /// Sets aim joystick visibility right away from whether the new weapon aims; DoUpdate
    /// recalculates it every frame with its fuller condition.
    /// </summary>
    void OnWeaponChanged(OnPlayerWeaponChangedMessage message)
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_pickupWeapon);
        if (JoysticksControlls && JoysticksControlls.aimJoystick)
        {
            HumanPlayerController controller = GameLogic.Instance.CachedUserPlayerController;
            NGUITools.SetActive(JoysticksControlls.aimJoystick.gameObject, controller && controller.CurrentWeaponController && controller.CurrentWeaponController.IsAimingWeapon);
        }
    }

    #endregion
    #region OnTaskState

    void OnTaskUpdated(OnTaskUpdatedMessage message)
    {
        tasksUIWidget.UpdateWithData(message.type, message.currentValue);
    }

    void OnTaskCompleted(OnTaskCompletedMessage message)
    {
        tasksUIWidget.CompleteTask(message.type, true);
    }

    /// <summary>
    /// Adds a local Evacuate task at 0 of 1 to the shared task list and the widget, then points the
    /// evac pointer at the evacuation point's transform.
    /// </summary>
    void OnEvacPointActivated(OnEvacPointActivatedMessage message)
    {
        TaskData taskData = new TaskData();
        taskData.currentValue = 0;
        taskData.maxValue = 1;
        taskData.type = ETaskType.Evacuate;
        taskData.weaponType = EWeaponType.None;
        TasksManager.Tasks.Add(taskData);
        tasksUIWidget.AddLocalTask(taskData);

        EvacpointController evacpointController = message.evacpointController;
        if (evacpointController != null)
        {
            // The pointer gets both the live transform and its current position, and is activated.
            UpdatePointer(ref this.evacpointUIPointer, this.evacpointPointerPrefab,
                evacpointController.CachedTransform, evacpointController.CachedTransform.position, true);
        }
        else
        {
            LogWraper.LogError("ERROR: GameUIManager: OnEvacPointActivated: pointer is null");
        }
    }

    /// <summary>
    /// A user who is not king sees the crown pointer, with the king sprite when the message's
    /// isKing is set and the crown sprite otherwise. For the king the pointer is updated but
    /// deactivated.
    /// </summary>
    void OnCrownPositionUpdate(OnCrownPositionUpdatedMessage message)
    {
        if (GameLogic.Instance.CachedUserPlayerController != null && !GameLogic.Instance.CachedUserPlayerController.isKing)
        {
            UpdatePointer(ref this.crownUIPointer, this.crownPointerPrefab,
            null, message.crownPosition, true);

            this.crownUIPointer.iconSprite.spriteName = message.isKing ? ResourcesStrings.KingPointerSpriteName : ResourcesStrings.CrownPointerSpriteName;
            // The sprite is made pixel perfect again after the swap, so the widget takes the new
            // sprite's own size.
            this.crownUIPointer.iconSprite.MakePixelPerfect();
        }
        else
        {
            UpdatePointer(ref this.crownUIPointer, this.crownPointerPrefab, null, message.crownPosition, false);
        }
    }

    /// <summary>
    /// Deactivates the crown pointer for a non-king user; UpdatePointer creates the pointer first
    /// if it does not exist yet.
    /// </summary>
    void OnCrownDisappear(OnCrownDisappearMessage message)
    {
        if (GameLogic.Instance.CachedUserPlayerController != null && !GameLogic.Instance.CachedUserPlayerController.isKing)
        {
            UpdatePointer(ref this.crownUIPointer, this.crownPointerPrefab, null, Vector3.up, false);
        }
    }

    void OnKingDeath(OnKingDeathMessage message)
    {
        // The message text depends on whether the killer's uid matches the local user's id.
        if (message.killerUid == GameLogic.Instance.UserId)
        {
            DefaultMessageUIManager.Instance.ShowMessage(GameStrings.GetLocalizedString(GameStrings.Game_KingKilledUserMessage));
        }
        else
        {
            DefaultMessageUIManager.Instance.ShowMessage(GameStrings.GetLocalizedString(GameStrings.Game_KingKilledOpponentMessage));
        }
    }

    /// <summary>
    /// If the local user became king, the crown pointer is turned off, since that user now carries
    /// the crown; otherwise the new king's nickname is put into the message.
    /// </summary>
    void OnKingAppear(OnKingAppearMessage message)
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_kingAppear);

        if (message.kingUid == GameLogic.Instance.UserId)
        {
            UpdatePointer(ref this.crownUIPointer, this.crownPointerPrefab, null, Vector3.up, false);

            DefaultMessageUIManager.Instance.ShowMessage(GameStrings.GetLocalizedString(GameStrings.Game_KingAppearUserMessage));
        }
        else
        {
            DefaultMessageUIManager.Instance.ShowMessage(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_KingAppearOpponentMessage), GameLogic.Instance.UsersManager.GetUserNickname(message.kingUid)));
        }

    }
    #endregion

    #region UI Events

    /// <summary>
    /// Called on down SprintButton
    /// </summary>
    public void OnSprintButtonDown()
    {
        // Holding sprint also hides the dynamic joystick; OnSprintButtonUp resets its show
        // coroutine when released.
        GameLogic.Instance.PlayerSprint(true);
        GameLogic.Instance.inputControllsController.HideCoroutineShowDynamicJoystick();
    }

    /// <summary>
    /// Called on up SprintButton
    /// </summary>
    public void OnSprintButtonUp()
    {
        GameLogic.Instance.PlayerSprint(false);
        GameLogic.Instance.inputControllsController.ResetCoroutineShowDynamicJoystick();
    }

    /// <summary>
    /// Called on WeaponReloadBtnClick
    /// </summary>
    public void OnWeaponReloadBtnClick()
    {
        GameLogic.Instance.PlayerReloadWeapon();
    }

    /// <summary>
    /// Called on clicked ExitButton
    /// </summary>
    public void OnExitButtonClicked()
    {
        // Asks for confirmation before leaving. With no soft or hard profit in the round a plain
        // text alert is shown. Otherwise only the non-zero profits are listed, each as an amount
        // string paired with its money icon path.
        string title = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Title);
        string button1Title = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Confirm);
        string button2Title = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Cancel);

        if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] == 0 && GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] == 0)
        {
            string message = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitAV_Message);

            // The handler is passed by name with this game object, so renaming
            // OnWarningLoseProfitAlertView means changing both of these strings.
            UIMessageAlertViewController.ShowTextButtonsAlert(title, message, button1Title, new string[] { button2Title },
                this.gameObject, "OnWarningLoseProfitAlertView");
        }
        else
        {
            List<KeyValuePair<string, string>> iconTitlePairs = new List<KeyValuePair<string, string>>();
            if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] != 0)
            {
                iconTitlePairs.Add(new KeyValuePair<string, string>(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit].ToString(), ResourcesStrings.GetMoneyIconPrefabPath(EMoneyType.SOFT)));
            }
            if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] != 0)
            {
                iconTitlePairs.Add(new KeyValuePair<string, string>(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit].ToString(), ResourcesStrings.GetMoneyIconPrefabPath(EMoneyType.HARD)));
            }

            string messageTop = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitValueTopAV_Message);
            string messageBottom = GameStrings.GetLocalizedString(GameStrings.WarningLoseProfitValueBotAV_Message);

            UIIconTitilePairListListAlertViewController.ShowAlert(title, messageTop, messageBottom, iconTitlePairs.ToArray(), button1Title,
                new string[] { button2Title }, this.gameObject, "OnWarningLoseProfitAlertView");
        }

    }
    /// <summary>
    /// Only button index 1 interrupts the game; any other index just closes the alert.
    /// </summary>
    void OnWarningLoseProfitAlertView(int keyPressedIndex)
    {
        if (keyPressedIndex == 1)
        {
            GameLogic.Instance.PlayerInterruptGame();
        }
    }

    #endregion

    #region Utils


    /// <summary>
    /// Switches off the UI, back UI and 3D cameras; ShowUIExceptLeaderboardUI, called from
    /// DoOnEnable, turns them back on.
    /// </summary>
    void HideUIExceptLeaderboardUI()
    {
        this.UICamera.cachedCamera.enabled = false;
        this.UIBackCamera.cachedCamera.enabled = false;
        m3DCamera.enabled = false;
    }
    void ShowUIExceptLeaderboardUI()
    {
        this.UICamera.cachedCamera.enabled = true;
        this.UIBackCamera.cachedCamera.enabled = true;
        m3DCamera.enabled = true;
    }

    /// <summary>
    /// Only human stats widgets carry a smile; for NPCs, or for players without a widget, the call
    /// does nothing.
    /// </summary>
    public void ShowSmileInPlayerStats(PlayerController playerController, ESmileType smileType)
    {
        PlayerStatsUIController playerStatsUIController = null;
        if (playersStatsUI.TryGetValue(playerController, out playerStatsUIController))
        {
            HumanPlayerStatsUIController humanPlayerStatsUIController = playerStatsUIController as HumanPlayerStatsUIController;

            if (humanPlayerStatsUIController != null)
            {
                NGUITools.SetActive(humanPlayerStatsUIController.SmileController.CachedGameObject, true);

                humanPlayerStatsUIController.SmileController.SetSprite(SmilesData.SmileSpritesDictionary[smileType]);
            }
        }

    }

    /// <summary>
    /// Takes a widget from the pool that matches the player type, parents it beside its template
    /// with a reset transform, binds it and records it. Assigning through the indexer replaces any
    /// earlier entry for the player, where Add would throw.
    /// </summary>
    private void AddPlayerStatsUI(PlayerController playerController)
    {
        Transform prefabTransform = null;
        PlayerStatsUIController playerStatsUIController = null;
        if (playerController is HumanPlayerController)
        {
            playerStatsUIController = this.pcStatsUIPool.Pop(this.pcStatsUIPrefab);
            prefabTransform = pcStatsUIPrefab.transform;
        }
        else
        {
            playerStatsUIController = this.npcStatsUIPool.Pop(this.npcStatsUIPrefab);
            prefabTransform = npcStatsUIPrefab.transform;
        }
        Transform playerStatsUITransform = playerStatsUIController.CachedTransform;
        playerStatsUITransform.parent = prefabTransform.parent;
        playerStatsUITransform.localScale = Vector3.one;
        playerStatsUITransform.eulerAngles = Vector3.zero;
        playerStatsUITransform.localPosition = Vector3.zero;
        playerStatsUIController.Setup(playerController);
        playersStatsUI[playerController] = playerStatsUIController;
    }

    /// <summary>
    /// Sends the widget back to the pool that matches its runtime type and drops the entry; an
    /// unknown player is a no-op.
    /// </summary>
    private void RemovePlayerStatsUI(PlayerController playerController)
    {
        PlayerStatsUIController playerStatsUIController = null;
        if (playersStatsUI.TryGetValue(playerController, out playerStatsUIController))
        {
            HumanPlayerStatsUIController humanPlayerStatsUIController = playerStatsUIController as HumanPlayerStatsUIController;
            if (humanPlayerStatsUIController != null)
            {
                pcStatsUIPool.Push(humanPlayerStatsUIController);
            }
            else
            {
                npcStatsUIPool.Push(playerStatsUIController);
            }
            playersStatsUI.Remove(playerController);
        }
    }

    /// <summary>
    /// Creates the pointer from its prefab on first use, which is why it is passed by ref so the
    /// caller's field gets the new instance. It then updates the target and position, and toggles
    /// enabled and active state only when they differ from activated.
    /// </summary>
    private void UpdatePointer(ref UIPointer pointer, GameObject prefab, Transform target, Vector3 targetWorldPosition, bool activated)
    {
        if (pointer == null)
        {
            GameObject instance = Object.Instantiate(prefab) as GameObject;

            instance.transform.parent = prefab.transform.parent;
            instance.transform.localScale = Vector3.one;
            instance.transform.localEulerAngles = Vector3.zero;
            instance.transform.localPosition = Vector3.zero;

            pointer = instance.GetComponent<UIPointer>();

            // The pointer is tied to the game camera's transform; this is set only once, when the
            // pointer is created.
            pointer.slave = GameLogic.Instance.cameraController.transform;
        }
        pointer.target = target;
        pointer.targetPosition = targetWorldPosition;
        if (pointer.enabled != activated)
        {
            pointer.enabled = activated;
        }
        if (NGUITools.GetActive(pointer.gameObject) != activated)
        {
            NGUITools.SetActive(pointer.gameObject, activated);
        }
    }

    #endregion
}
