/*
 * Shows and hides a panel of smile buttons, sends the chosen smile through GameLogic, and passes
 * smiles received from other players to GameUIManager for display in player stats. Start binds
 * each button to its index in SmileTypesList, so button i sends entry i. DoUpdate disables the
 * open button during a send cooldown and closes the panel after a timeout. Sprint presses and the
 * start of aiming also close it. Every open and close goes through SetActiveSmileButtons, which
 * keeps isShowingSmilesButtons and lastOpenSmiles in step with the tweens.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;

/// <summary>
/// Provides UI management for the smile chat.
/// </summary>
[RequireComponent(typeof(GameUIManager))]
public class SmilesUIManager : UIManager
{
    public delegate void RemoveSmile(SmileUIController smile);

    #region Editor fields

    public UIRoot root;

    public GameObject SmilesButtonsPanel;
    public UIButton[] SmileButtons;
    public GameObject smilePrefab;
    public GameObject SmilesContainer;
    public UIButton ShowSmileButtonsListButton;

    public AnimationCurve TweenRotationCurve = new AnimationCurve();
    public Vector3 TweenRotationHide = Vector3.zero;
    public Vector3 TweenRotationShow = Vector3.zero;
    public float TweenTime = 0.4f;
    public float smileOffsetEnemy = 3.7f;
    public float smileOffsetMyself = 2.7f;
    #endregion

    #region Private fields
    private bool isShowingSmilesButtons = false;
    private List<ESmileType> SmileTypesList = new List<ESmileType>() { ESmileType.ANGER, ESmileType.NO_GUN, ESmileType.FUCKUP, ESmileType.POOL, ESmileType.ROFL };
    private float lastSendTime = 0.0f;
    /// <summary>
    /// Holds float.MaxValue while the panel is closed, so the timeout test in DoUpdate cannot fire.
    /// It is set to Time.time when the panel opens.
    /// </summary>
    private float lastOpenSmiles = float.MaxValue;
    private bool previousAimingJoystickState = false;
    private GameUIManager gameUIManager = null;
    #endregion

    #region Monobehaviour Methods

    void Start()
    {
        gameUIManager = GetComponent<GameUIManager>();
        if (gameUIManager == null)
        {
            LogWraper.LogError("SmilesUIManager: Start: gameUIManager is null");
        }

        // Buttons map to SmileTypesList by index, so if there are more buttons than types, none of
        // the buttons gets a click handler.
        if (SmileTypesList.Count < SmileButtons.Length)
        {
            LogWraper.LogError("SmilesUIManagerCheck Start: SmileTypesList.Count < SmileButtons.Length");
            return;
        }

        for (int i = 0; i < SmileButtons.Length; i++)
        {
            // Copy of the loop variable, so each lambda captures its own index instead of the
            // final value of i.
            int ii = i;
            EventDelegate.Set(SmileButtons[i].onClick, () =>
            {
                OnSendSmile(ii);
            });
        }
    }

    protected override void DoOnEnable()
    {
        base.DoOnEnable();
        SetActiveSmileButtons(false);
    }

    protected override void DoOnDisable()
    {
        base.DoOnDisable();
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();
        // Example: with a cooldown of 5 and a send at time 10, the button stays disabled until
        // Time.time passes 15. It is also disabled while the panel is open.
        ShowSmileButtonsListButton.isEnabled = ((Time.time - lastSendTime > GameData.Instance.smileChatSettings.SendSmileColldown) && !isShowingSmilesButtons);

        if (isShowingSmilesButtons && Time.time - lastOpenSmiles > GameData.Instance.smileChatSettings.ShowSmilesButtonsTime)
        {
            SetActiveSmileButtons(false);
        }
    }

    #endregion

    private void SetActiveSmileButtons(bool active)
    {             
        lastOpenSmiles = active ? Time.time : float.MaxValue;
        isShowingSmilesButtons = active;
        if (active)
        {
            // The panel is activated before it fades in. When hiding, it is deactivated only in
            // the fade's finish callback, so the fade-out stays visible.
            NGUITools.SetActive(SmilesButtonsPanel, true);
        }

        FadeGameObject(SmilesButtonsPanel, !active, false, true, TweenTime, 0f, active ? null : new EventDelegate(() =>
        {
            NGUITools.SetActive(SmilesButtonsPanel, false); 
        }));

        FadeWithRotate(SmilesButtonsPanel, !active, false, TweenRotationHide, true, TweenRotationShow, TweenTime, 0f, null, TweenRotationCurve);
        // The open button is disabled and faded out while the panel is shown, and faded back in
        // when the panel hides.
        ShowSmileButtonsListButton.enabled = !active;
        if (active)
        {
            ShowSmileButtonsListButton.state = UIButtonColor.State.Disabled;
        }
        FadeGameObject(ShowSmileButtonsListButton.gameObject, active, false, true, TweenTime);
    }

    #region Handlers
    private void OnRecieveSmile(OnRecieveSmileMessage message)
    {
        if (gameUIManager != null)
        {
            PlayerController playerController = GameLogic.Instance.worldController.GetPlayerController(message.sender);
            if (playerController == null)
            {
                // Smiles from senders with no player controller in the world are dropped.
                return;
            }
            gameUIManager.ShowSmileInPlayerStats(playerController, message.type);
        }   
    }

    public void OnShowSmileButton()
    {
        SetActiveSmileButtons(!isShowingSmilesButtons);
    }

    public void OnSendSmile(int index)
    {
        // A send inside the cooldown window is ignored and leaves the panel open.
        if (Time.time - lastSendTime < GameData.Instance.smileChatSettings.SendSmileColldown)
        {
            return;
        }

        lastSendTime = Time.time;
        GameLogic.Instance.PlayerSendChatSmile(SmileTypesList[index]);
        SetActiveSmileButtons(false);
        if (SmileTypesList.Count > index)
        {
            StatisticsManager.Instance.TrackEvent("SmileWasSend_" + SmileTypesList[index].ToString());
        }
    }

    private void OnAimingJoystickStateChanged(OnAimingStateChangedMessage message)
    {
        bool aimingState = message.aiming;

        // Only a change from not aiming to aiming closes the panel. Holding the aim, or releasing
        // it, does not close it.
        if (isShowingSmilesButtons && aimingState && aimingState != previousAimingJoystickState)
        {
            SetActiveSmileButtons(false);
        }
        previousAimingJoystickState = aimingState;
    }

    private void OnSprinteButtonPressed(OnSprintButtonPressedMessage message)
    {
        if (isShowingSmilesButtons)
        {
            SetActiveSmileButtons(false);
        }
    }
    #endregion

    #region Message System

    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();

        // Each listener attached here is detached with the same handler in
        // RemoveAllEventListeners.
        MessageSystem.AttachListener<OnRecieveSmileMessage>(OnRecieveSmile);
        MessageSystem.AttachListener<OnSprintButtonPressedMessage>(OnSprinteButtonPressed);
        MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingJoystickStateChanged);
    }

    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();

        MessageSystem.DetachListener<OnRecieveSmileMessage>(OnRecieveSmile);
        MessageSystem.DetachListener<OnSprintButtonPressedMessage>(OnSprinteButtonPressed);
        MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingJoystickStateChanged);
    }

    #endregion
}
