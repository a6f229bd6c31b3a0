/*
 * Drives the on-screen finger hints that teach the movement and aim joysticks, reacting to
 * messages broadcast through MessageSystem. On game start or revive it sets up one of two flows.
 * In Training, a scripted sequence shows the aim hint and hands over to the movement hint once a
 * Kill task completes. Otherwise, each hint stays up until TutorialData records its tutorial
 * completed. Moving completes the movement tutorial, holding the aim joystick long enough advances
 * the aiming tutorial, and repeated short taps bring a hidden aim hint back. The finger hints also
 * fade out while their joystick is in use and fade back in on release.
 */
#region

using System.Collections;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

#endregion

public class JoystickTutorialUIManager : UIManager
{
    /// <summary>
    /// Aim hint sprite; its Animation component is played or stopped together with the hint's
    /// visibility.
    /// </summary>
    public UISprite AimFingerTutorialSprite;
    /// <summary>
    /// Parent of the aim hint whose alpha is tweened; its activeSelf is what OnAimingStateChanged
    /// uses to tell whether the hint is showing.
    /// </summary>
    public GameObject AimFingerTutorialTweenerObject;

    public UISprite MoveFingerTutorialSprite;
    /// <summary>
    /// Parent of the movement hint; it is active only while the movement tutorial is incomplete and
    /// is faded out by RemoveTutorialCoroutine.
    /// </summary>
    public GameObject MoveFingerTutorialTweenerObject;

    /// <summary>
    /// Demo animation used only by the Training flow; it is dimmed to half alpha rather than full
    /// when aiming stops.
    /// </summary>
    public Animation fakeAimTutorialAnimation;

    /// <summary>
    /// Cached controls filled lazily by the JoysticksControlls property. Several methods read this
    /// field directly, so they rely on the property having been read first, as
    /// SetupAllEventListners does.
    /// </summary>
    private JoysticksBasedGameControlls joysticksControlls;

    /// <summary>
    /// Running hold timer started by OnAimingStateChanged; the null check there keeps at most one
    /// running per hold.
    /// </summary>
    protected Coroutine HoldingOnAimJoystick;
    protected Coroutine RemovingAimingTutorial;

    /// <summary>
    /// Tap-counting state for bringing the aim hint back: the previous aim flag for edge detection,
    /// the time of the last press, the time of the last short tap, and the current count of short
    /// taps.
    /// </summary>
    private bool previousAiming;
    private float lastAimPress;
    private float lastDiscreteTap;
    private int discretePressing;

    /// <summary>
    /// Last states seen by the finger-fade handlers, so a fade starts only on a change even though
    /// the messages arrive every frame.
    /// </summary>
    private bool previousMovingState;
    private bool previousAimingState;

    protected JoysticksBasedGameControlls JoysticksControlls
    {
        get
        {
            // Unity's object bool check treats a missing or destroyed component as false, so the
            // lookup from GameLogic repeats until one is found.
            joysticksControlls = joysticksControlls
                ? joysticksControlls
                : GameLogic.Instance.inputControllsController;
            return joysticksControlls;
        }
    }

    /// <summary>
    /// Read fresh on every access; it may be null, which callers check before reading player state.
    /// </summary>
    protected HumanPlayerController Player
    {
        get { return GameLogic.Instance.CachedUserPlayerController; }
    }


    #region Inner logic

    /// <summary>
    /// Rebuilds the hint state for a new life; it runs on both game start and revive, so repeated
    /// calls must not stack subscriptions.
    /// </summary>
    private void InitializeJoystickTutorial()
    {
        // The demo animation starts hidden in both flows; only the Training coroutine turns it on,
        // after its delay.
        NGUITools.SetActive(fakeAimTutorialAnimation.gameObject, false);

        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training)
        {
            // Only Training listens for task completion, which is the signal to switch from the
            // aim stage to the movement stage.
            MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);
            
            // The sprite is activated after 1 s, while the coroutine keeps it transparent and
            // starts its animation only after 1.5 s.
            CoroutineExecuter.Perform(() => NGUITools.SetActive(AimFingerTutorialSprite.gameObject, true), 1f);

            StartCoroutine(TrainingJoystickTutorialCoroutine(joysticksControlls.aimJoystick, AimFingerTutorialSprite));

            joysticksControlls.aimJoystick.hideJoystickWhenDynamic = false;
            joysticksControlls.movementJoystick.hideJoystickWhenDynamic = false;
        }
        else
        {
            MoveFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();
            AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();


            bool moveTutorialCompleted = TutorialData.Instance.IsTutorialCompleted(ETutorialType.Movement);
            bool aimTutorialCompleted = TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming);

            if (!moveTutorialCompleted)
            {
                // Detaching before attaching leaves exactly one subscription no matter how many
                // revives call this method.
                MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
                MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);

                StatisticsManager.Instance.TrackEvent("TutorialJoytick_Start");
            }


            // The movement hint is shown only while its tutorial is incomplete.
            if (MoveFingerTutorialTweenerObject != null)
            {
                NGUITools.SetActive(MoveFingerTutorialTweenerObject, !moveTutorialCompleted);
            }

            if (AimFingerTutorialTweenerObject != null)
            {
                // The aim hint always starts hidden; RefreshAimTutorialState below may reveal it
                // again for an incomplete tutorial.
                SetVisibleAimingTutorialObject(false);
            }


            if (!aimTutorialCompleted)
            {
                MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
                MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);

                RefreshAimTutorialState();
            }

            // Once both tutorials are done, this manager's listeners are dropped, including game
            // start and revive, so later lives no longer reinitialize the hints.
            if (moveTutorialCompleted && aimTutorialCompleted)
            {
                RemoveAllEventListeners();
            }
        }
    }

    private void OnGameStarted(OnGameStartedMessage message)
    {
        InitializeJoystickTutorial();
    }

    private void OnPlayerRevive(OnPlayerReviveMessage message)
    {
        InitializeJoystickTutorial();
    }

    private void OnDeadByPlayer(OnPlayerKilledByPlayerMessage message)
    {
        OnDead();
    }

    private void OnPlayerKilledByZombie(OnPlayerKilledByZombieMessage message)
    {
        OnDead();
    }

    private void OnPlayerKilledByEnvironment(OnPlayerKilledByEnvironmentMessage message)
    {
        OnDead();
    }

    /// <summary>
    /// Any kind of death hides the aim hint; the next revive runs the initialization again.
    /// </summary>
    private void OnDead()
    {
        SetVisibleAimingTutorialObject(false);
    }

    private void OnPlayerWeaponChanged(OnPlayerWeaponChangedMessage message)
    {
        // The Training flow drives the aim hint itself, so a weapon swap does not refresh it
        // there.
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training)
        {
            return;
        }

        RefreshAimTutorialState();
    }

    /// <summary>
    /// The first message with movement completes the tutorial and detaches this handler, so the
    /// completion path runs only once; the hint then fades after delayRemoveMovementTutorial.
    /// </summary>
    private void OnMovingStateChanged(OnMovingStateChangedMessage message)
    {
        if (message.moving)
        {
            MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);

            TutorialData.Instance.CompleteTutorial(ETutorialType.Movement);

            StatisticsManager.Instance.TrackEvent("TutorialJoytick_1_Movement_done");

            StartCoroutine(
                RemoveTutorialCoroutine(
                    TutorialData.Instance.TutorialSettings.delayRemoveMovementTutorial,
                    JoysticksControlls.movementJoystick,
                    MoveFingerTutorialTweenerObject));
        }
    }

    private void OnAimingStateChanged(OnAimingStateChangedMessage message)
    {
        var aiming = message.aiming;

        // While the hint is shown, pressing the aim stick starts the hold timer and releasing
        // early cancels it, so only an uninterrupted hold reaches the end of the timer.
        if (AimFingerTutorialTweenerObject.activeSelf && !TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming))
        {
            if (aiming && HoldingOnAimJoystick == null)
            {
                HoldingOnAimJoystick = StartCoroutine(HoldingOnAimJoystickCoroutine());
            }

            if (!aiming && HoldingOnAimJoystick != null)
            {
                StopCoroutine(HoldingOnAimJoystick);
                HoldingOnAimJoystick = null;
            }
        }


        // While the hint is hidden, short taps are counted on release edges. With PressTime 0.3,
        // DiscretePressResetTime 1 and a count of 3, releases at 0.2, 0.8 and 1.5 s, each after a
        // press under 0.3 s, give counts 1, 2 and 3, which re-shows the hint and resets the count
        // to 0.
        if (!AimFingerTutorialTweenerObject.activeSelf && !TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming))
        {
            if (previousAiming != aiming)
            {
                if (aiming)
                {
                    // The press edge only records the start time; the release edge below measures
                    // the tap length from it.
                    lastAimPress = Time.time;
                }
                else if (Time.time - lastAimPress < TutorialData.Instance.TutorialSettings.PressTime &&
                         Player != null &&
                         !Player.isDead &&
                         !Player.isEvacuated)
                {
                    // discrete pressing
                    if (Time.time - lastDiscreteTap > TutorialData.Instance.TutorialSettings.DiscretePressResetTime)
                    {
                        // Too long since the last short tap, so the streak restarts; the current
                        // tap is then counted as the first.
                        discretePressing = 0;
                    }

                    lastDiscreteTap = Time.time;
                    ++discretePressing;

                    if (discretePressing >= TutorialData.Instance.TutorialSettings.DiscretePressingAimingCount)
                    {
                        SetVisibleAimingTutorialObject(true);

                        StatisticsManager.Instance.TrackEvent("TutorialJoytick_4_Aiming_renew");

                        discretePressing = 0;
                    }
                }
            }

            previousAiming = aiming;
        }
    }

    /// <summary>
    /// Joystick activation events refresh the aim hint until the aiming tutorial is complete; on
    /// deactivation the joystick colour is reset first.
    /// </summary>
    private void OnAimingJoystickActiveStateChanged(bool active)
    {
        if (TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming))
        {
            return;
        }

        if (!active)
        {
            JoysticksControlls.aimJoystick.ReturnJoystickToDefaultColor();
        }

        RefreshAimTutorialState();
    }

    /// <summary>
    /// Scripted Training step used first for the aim joystick and later for the movement joystick.
    /// It makes the sprite transparent, deactivates the joystick, waits 1.5 s, then plays the hint
    /// and demo animations.
    /// </summary>
    private IEnumerator TrainingJoystickTutorialCoroutine(UIJoystick joystick, UISprite sprite)
    {
        sprite.color = new Color(1f, 1f, 1f, 0f);

        joystick.HideCoroutineShowDynamicJoystick();
        joystick.isDynamicGuiCenter = false;
        joystick.DeactivateJoystick();

        yield return new WaitForSeconds(1.5f);

        sprite.gameObject.GetComponent<Animation>().Play();

        NGUITools.SetActive(fakeAimTutorialAnimation.gameObject, true);
        fakeAimTutorialAnimation.Play();
    }

    private void OnMovingStateChangedForFinger(OnMovingStateChangedMessage message)
    {
        // The fade runs only while the hint object is active; until then previousMovingState is
        // not updated.
        if (message.moving != previousMovingState && NGUITools.GetActive(MoveFingerTutorialTweenerObject))
        {
            previousMovingState = message.moving;

            // Starting from tween.value continues from the current alpha, so a fade interrupted
            // midway does not jump.
            var tween = UITweener.Begin<TweenAlpha>(MoveFingerTutorialTweenerObject, 0.1f);
            tween.delay = 0f;
            tween.from = tween.value;
            tween.to = message.moving ? 0f : 1f;
            tween.style = UITweener.Style.Once;
            tween.method = UITweener.Method.EaseIn;
        }
    }

    private void OnAimingStateChangedForFinger(OnAimingStateChangedMessage message)
    {
        if (message.aiming != previousAimingState && NGUITools.GetActive(AimFingerTutorialTweenerObject))
        {
            previousAimingState = message.aiming;

            var tween = UITweener.Begin<TweenAlpha>(AimFingerTutorialTweenerObject, 0.1f);
            tween.delay = 0f;
            tween.from = tween.value;
            tween.to = message.aiming ? 0f : 1f;
            tween.style = UITweener.Style.Once;
            tween.method = UITweener.Method.EaseIn;


            // The demo animation returns to half alpha rather than full when aiming stops.
            if (NGUITools.GetActive(fakeAimTutorialAnimation.gameObject))
            {
                tween = UITweener.Begin<TweenAlpha>(fakeAimTutorialAnimation.gameObject, 0.1f);
                tween.delay = 0f;
                tween.from = tween.value;
                tween.to = message.aiming ? 0f : 0.5f;
                tween.style = UITweener.Style.Once;
                tween.method = UITweener.Method.EaseIn;
            }
        }
    }

    private void OnTaskCompleted(OnTaskCompletedMessage message)
    {
        // A Kill task ends the Training aim stage: the aim hint is switched off at once, the
        // movement stage starts through the same scripted coroutine, and the demo animation fades
        // to 0.
        if (message.type == ETaskType.Kill)
        {
            NGUITools.SetActive(AimFingerTutorialTweenerObject, false);

            StartCoroutine(TrainingJoystickTutorialCoroutine(joysticksControlls.movementJoystick, MoveFingerTutorialSprite));

            var tween = UITweener.Begin<TweenAlpha>(fakeAimTutorialAnimation.gameObject, 0.1f);
            tween.delay = 0f;
            tween.from = tween.value;
            tween.to = 0f;
            tween.style = UITweener.Style.Once;
            tween.method = UITweener.Method.EaseIn;
        }
    }


    /// <summary>
    /// Adds frame time until delayRemoveAimingTutorial is reached; OnAimingStateChanged stops this
    /// coroutine on release, so the code after the loop runs only for a full hold.
    /// </summary>
    private IEnumerator HoldingOnAimJoystickCoroutine()
    {
        float timer = 0f;

        while (TutorialData.Instance.TutorialSettings.delayRemoveAimingTutorial > timer)
        {
            timer += Time.deltaTime;

            yield return null;
        }

        // The done event is tracked only for the first successful hold, while the state is still
        // NONE.
        if (TutorialData.Instance.GetTutorialState(ETutorialType.Aiming) == ETutorialState.NONE)
        {
            StatisticsManager.Instance.TrackEvent("TutorialJoytick_3_Aiming_done");
        }

        // Advances the aiming state with AimingAttempts passed along; IsTutorialCompleted below
        // decides whether this hold finished the tutorial.
        TutorialData.Instance.IncrementTutorialState(
            ETutorialType.Aiming,
            TutorialData.Instance.TutorialSettings.AimingAttempts);

        // Once the tutorial is complete, hold timing and tap counting both stop, because they
        // share this listener.
        if (TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming))
        {
            MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
        }

        if (RemovingAimingTutorial != null)
        {
            StopCoroutine(RemovingAimingTutorial);
            RemovingAimingTutorial = null;
        }

        SetVisibleAimingTutorialObject(false);
    }

    /// <summary>
    /// Waits delay seconds, restores the joystick colour, fades the hint over removeTutorialTime
    /// (0.6 s by default), then deactivates it after that same time.
    /// </summary>
    private IEnumerator RemoveTutorialCoroutine(
        float delay,
        UIJoystick joystick,
        GameObject tutorialObject,
        float removeTutorialTime = 0.6f)
    {
        yield return new WaitForSeconds(delay);

        joystick.ReturnJoystickToDefaultColor();

        var tweenAlpha = UIMultiAlphaTween.Begin(tutorialObject, removeTutorialTime, 0f);
        tweenAlpha.PlayForward();

        yield return new WaitForSeconds(removeTutorialTime);

        // Unity's null check skips deactivation if the object was destroyed during the waits.
        if (tutorialObject != null)
        {
            NGUITools.SetActive(tutorialObject, false);
        }
    }

    /// <summary>
    /// While the state is NONE, the hint is shown for a live, non-evacuated player holding an
    /// aiming weapon, and the start event is logged on each pass. After that, the hint stays only
    /// if it is already active and the same conditions hold, so this path can hide the hint but
    /// never newly reveal it.
    /// </summary>
    private void RefreshAimTutorialState()
    {
        bool aimTutorialCondition = false;

        if (TutorialData.Instance.GetTutorialState(ETutorialType.Aiming) == ETutorialState.NONE)
        {
            if (Player
                && Player.CurrentWeaponController &&
                Player.CurrentWeaponController.IsAimingWeapon &&
                !Player.isDead &&
                !Player.isEvacuated)
            {
                aimTutorialCondition = true;

                StatisticsManager.Instance.TrackEvent("TutorialJoytick_2_Aiming_start");
            }
        }
        else
        {
            if (Player && Player.CurrentWeaponController)
            {
                aimTutorialCondition = NGUITools.GetActive(AimFingerTutorialTweenerObject)
                                       && Player.CurrentWeaponController.IsAimingWeapon
                                       && !Player.isDead
                                       && !Player.isEvacuated;
            }
        }

        SetVisibleAimingTutorialObject(aimTutorialCondition);
    }

    /// <summary>
    /// Fades the aim hint to 1 or 0 over 0.1 s and switches the aim joystick between tutorial and
    /// normal behaviour.
    /// </summary>
    private void SetVisibleAimingTutorialObject(bool visible)
    {
        // A removal started earlier must not later hide a hint that is being shown now.
        if (visible && RemovingAimingTutorial != null)
        {
            StopCoroutine(RemovingAimingTutorial);
            RemovingAimingTutorial = null;
        }

        TweenAlpha tween = UITweener.Begin<TweenAlpha>(AimFingerTutorialTweenerObject, 0.1f);
        tween.delay = 0f;
        tween.from = tween.value;
        tween.to = visible ? 1f : 0f;
        tween.style = UITweener.Style.Once;
        tween.method = UITweener.Method.EaseIn;


        // While visible, the joystick stays drawn and is flagged as in tutorial; when hidden,
        // normal dynamic hiding returns.
        joysticksControlls.aimJoystick.hideJoystickWhenDynamic = !visible;
        joysticksControlls.aimJoystick.isTutorial = visible;

        if (visible)
        {
            // The object is activated before the fade so the fade-in can be seen; showing also
            // deactivates the joystick and restarts the finger animation.
            NGUITools.SetActive(AimFingerTutorialTweenerObject, true);

            joysticksControlls.aimJoystick.DeactivateJoystick();
            joysticksControlls.aimJoystick.HideCoroutineShowDynamicJoystick();

            AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Play();
        }
        else
        {
            // Deactivation waits for the fade to finish, so the hint fades out instead of
            // vanishing.
            tween.SetOnFinished(new EventDelegate(() => NGUITools.SetActive(AimFingerTutorialTweenerObject, false)));

            joysticksControlls.aimJoystick.ResetCoroutineShowDynamicJoystick();

            AimFingerTutorialSprite.gameObject.GetComponent<Animation>().Stop();
        }
    }

    #endregion // Inner logic

    #region Public

    /// <summary>
    /// Subscriptions that last for the manager's life; tutorial-specific ones are attached in
    /// InitializeJoystickTutorial. Reading the JoysticksControlls property here also fills the
    /// cached field used elsewhere.
    /// </summary>
    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();

        MessageSystem.AttachListener<OnPlayerWeaponChangedMessage>(OnPlayerWeaponChanged);
        MessageSystem.AttachListener<OnPlayerReviveMessage>(OnPlayerRevive);
        MessageSystem.AttachListener<OnGameStartedMessage>(OnGameStarted);
        MessageSystem.AttachListener<OnPlayerKilledByZombieMessage>(OnPlayerKilledByZombie);
        MessageSystem.AttachListener<OnPlayerKilledByEnvironmentMessage>(OnPlayerKilledByEnvironment);
        MessageSystem.AttachListener<OnPlayerKilledByPlayerMessage>(OnDeadByPlayer);

        MessageSystem.AttachListener<OnAimingStateChangedMessage>(OnAimingStateChangedForFinger);
        MessageSystem.AttachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);

        JoysticksControlls.aimJoystick.onActiveStateChanged += OnAimingJoystickActiveStateChanged;
    }

    /// <summary>
    /// Detaches everything either method attached, including the tutorial-specific handlers, and
    /// unhooks the aim joystick's activation event.
    /// </summary>
    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();

        MessageSystem.DetachListener<OnPlayerWeaponChangedMessage>(OnPlayerWeaponChanged);
        MessageSystem.DetachListener<OnPlayerReviveMessage>(OnPlayerRevive);
        MessageSystem.DetachListener<OnGameStartedMessage>(OnGameStarted);
        MessageSystem.DetachListener<OnPlayerKilledByZombieMessage>(OnPlayerKilledByZombie);
        MessageSystem.DetachListener<OnPlayerKilledByEnvironmentMessage>(OnPlayerKilledByEnvironment);
        MessageSystem.DetachListener<OnPlayerKilledByPlayerMessage>(OnDeadByPlayer);

        MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChanged);
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChanged);
        MessageSystem.DetachListener<OnTaskCompletedMessage>(OnTaskCompleted);

        MessageSystem.DetachListener<OnAimingStateChangedMessage>(OnAimingStateChangedForFinger);
        MessageSystem.DetachListener<OnMovingStateChangedMessage>(OnMovingStateChangedForFinger);

        JoysticksControlls.aimJoystick.onActiveStateChanged -= OnAimingJoystickActiveStateChanged;
    }

    #endregion // Public
}
