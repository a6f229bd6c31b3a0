/*
 * Turns the two on-screen joysticks into player commands each frame. Update reads the movement
 * stick and then the aim stick, and maps each stick direction through the camera rotation onto the
 * world XZ plane. Each stick's callback runs only on a press, a direction change or a release.
 * Aiming and moving states are also broadcast every frame. The aim callback looks while the stick
 * is idle, aims at once on touch and fires once the stick has been held 0.25 s; a light first
 * touch keeps the current movement or facing direction instead of the stick's.
 */
#region

using System;
using SyvaNix.Common;
using UnityEngine;

#endregion

[RequireComponent(typeof(InputControllerGenerator))]
public class JoysticksBasedGameControlls : GameControlls
{
    #region Public members

    public UIJoystick movementJoystick;
    public UIJoystick aimJoystick;

    #endregion

    #region Private members

    /// <summary>
    /// Fallback aim direction: the current movement direction, or the player's facing on XZ while
    /// standing still.
    /// </summary>
    private Vector2 lastNoZeroMovementDirection = Vector2.zero;

    /// <summary>
    /// Created once in Awake so Update passes the same delegate instances each frame instead of
    /// converting the method groups again.
    /// </summary>
    private Action MoveJoystickCallbackAction;
    private Action AimJoystickCallbackAction;

    #region Move

    /// <summary>
    /// True while the movement stick is held; used to detect the press and release frames.
    /// </summary>
    private bool movementHold;

    #endregion

    #region Aim

    /// <summary>
    /// True while the current aim touch uses the fallback direction instead of the stick's.
    /// </summary>
    private bool isAimHoldMode;
    /// <summary>
    /// Cleared once an aim touch goes past half deflection and restored only on release, so a touch
    /// cannot return to hold mode.
    /// </summary>
    private bool canAimHoldMode = true;
    private bool aimHold;
    /// <summary>
    /// Seconds the aim stick has been held, capped at 0.25, the fire threshold; reset to 0 on
    /// release.
    /// </summary>
    private float currentAimTime;
    private Vector2 movementDirection = Vector2.zero;
    private Vector2 aimDirection = Vector2.zero;

    #endregion // Aim

    #endregion // Private members

    #region Public properties

    public Vector2 MoveDirection
    {
        get { return movementDirection; }
    }

    public Vector2 AimDirection
    {
        get { return aimDirection; }
    }

    public bool IsAimHoldMode
    {
        get { return isAimHoldMode; }
        private set { isAimHoldMode = value; }
    }

    public bool CanAimHoldMode
    {
        get { return canAimHoldMode; }
        private set { canAimHoldMode = value; }
    }

    #endregion // Public properties

    #region Methods

    /// <summary>
    /// Each action cancels a pending delayed shot first, so looking or re-aiming replaces a queued
    /// shot, and a direct fire drops a queued duplicate.
    /// </summary>
    private void AimAndShoot()
    {
        CancelInvoke("AimAndShoot");
        GameLogic.Instance.PlayerAimAndShoot(aimDirection);
    }

    private void Aim()
    {
        CancelInvoke("AimAndShoot");
        GameLogic.Instance.PlayerAim(aimDirection, false);
    }

    private void Look()
    {
        CancelInvoke("AimAndShoot");
        GameLogic.Instance.PlayerLook(aimDirection);
    }

    #region Joysticks callbacks

    private void MoveJoystickCallback()
    {
        GameLogic.Instance.PlayerMove(movementDirection);
    }

    /// <summary>
    /// Called only when aim input changed.
    /// </summary>
    private void AimJoystickCallback()
    {
        if (aimHold)
        {
            // At touch, currentAimTime is still 0, so Aim runs and a shot is queued for 0.25 s. A
            // change at 0.1 s requeues it for 0.15 s, keeping the same fire time; after 0.25 s any
            // change fires at once.
            if (currentAimTime >= 0.25f)
            {
                AimAndShoot();
            }
            else
            {
                Aim();
                Invoke("AimAndShoot", 0.25f - currentAimTime);
            }
        }
        else
        {
            Look();
        }
    }

    #endregion

    #region MonoBehavior

    private void Awake()
    {
        AimJoystickCallbackAction = AimJoystickCallback;
        MoveJoystickCallbackAction = MoveJoystickCallback;
    }

    // Update is called once per frame
    private void Update()
    {
        // Snapshot taken before input handling, so the follow-movement step below can tell whether
        // the facing really changed.
        var lastAimDirection = aimDirection;

        bool moving = UpdateMovingInput(
            movementJoystick,
            KeyCode.W,
            KeyCode.S,
            KeyCode.D,
            KeyCode.A,
            ref movementHold,
            ref movementDirection,
            MoveJoystickCallbackAction);


        // The fallback is refreshed before aim input is read, so a new aim touch uses this frame's
        // value.
        if (MoveDirection == Vector2.zero && GameLogic.Instance.CachedUserPlayerController)
        {
            lastNoZeroMovementDirection = new Vector2(
                GameLogic.Instance.CachedUserPlayerController.CachedTransform.forward.x,
                GameLogic.Instance.CachedUserPlayerController.CachedTransform.forward.z);
        }
        else if (MoveDirection != Vector2.zero)
        {
            lastNoZeroMovementDirection = MoveDirection;
        }


        bool aiming = UpdateAimInput(
            aimJoystick,
            KeyCode.UpArrow,
            KeyCode.DownArrow,
            KeyCode.RightArrow,
            KeyCode.LeftArrow,
            ref aimHold,
            ref aimDirection,
            AimJoystickCallbackAction);

        // Sent every frame, not only on change; listeners compare against the previous value
        // themselves.
        MessageSystem.SendValueMessage(new OnAimingStateChangedMessage { aiming = aiming });
        MessageSystem.SendValueMessage(new OnMovingStateChangedMessage { moving = moving });

        // Without aiming, the character faces its movement direction; Look runs only when that
        // direction changed.
        if (!aiming && moving)
        {
            aimDirection = movementDirection;

            if (aimDirection != lastAimDirection)
            {
                Look();
            }
        }

        if (aiming)
        {
            // Time is added after the callback ran, so the first touch frame always sees 0.
            if (currentAimTime < 0.25f)
            {
                currentAimTime += Time.deltaTime;

                if (currentAimTime >= 0.25f)
                {
                    currentAimTime = 0.25f;
                }
            }
        }
        else
        {
            currentAimTime = 0f;
        }
    }

    #endregion // MonoBehavior

    /// <summary>
    /// Returns whether the stick's State is not undefined, and stores its camera-mapped direction
    /// in lastDirection. The callback fires on the press frame, on each direction change, and once
    /// on release after the direction is zeroed.
    /// </summary>
    private bool UpdateMovingInput(
        UIJoystick joystick,
        KeyCode vertPositive,
        KeyCode vertNegative,
        KeyCode horPositive,
        KeyCode horNegative,
        ref bool holdFlag,
        ref Vector2 lastDirection,
        Action onInputChanged)
    {
        bool inputDIrectStarted = false;
        float inputVerticaltAPI = 0f;
        float inputHorAPI = 0f;


        if (!inputDIrectStarted)
        {
            inputDIrectStarted = joystick.State != UIJoystickState.undefined;

            inputHorAPI = joystick.State != UIJoystickState.undefined ? joystick.Position.x : 0f;
            inputVerticaltAPI = joystick.State != UIJoystickState.undefined ? joystick.Position.y : 0f;
        }


        if (inputDIrectStarted)
        {
            // Normalized so only the direction counts; a centered stick stays zero and skips the
            // rotation.
            Vector2 newDirection = new Vector2(inputHorAPI, inputVerticaltAPI).normalized;

            if (newDirection != Vector2.zero)
            {
                Vector3 movementDirection = new Vector3(newDirection.x, 0f, newDirection.y);

                // With pitch 0 and yaw 0, stick up (0,1) is negated to (0,0,-1) and the 180° turn
                // brings it back to (0,0,1), world forward. A nonzero pitch tilts the vector
                // before only x and z are kept, so the result can be shorter than 1.
                movementDirection =
                    Quaternion.Euler(
                        new Vector3(
                            GameLogic.Instance.cameraController.eulerAngles.x,
                            180f + GameLogic.Instance.cameraController.eulerAngles.y,
                            0f)) *
                    -movementDirection;

                newDirection = new Vector2(movementDirection.x, movementDirection.z);
            }

            bool changed = lastDirection != newDirection;

            // The first active frame always counts as a change, so the callback fires even when
            // the direction matches the stored one.
            if (!holdFlag)
            {
                holdFlag = true;
                changed = true;
            }

            if (changed)
            {
                lastDirection = newDirection;

                onInputChanged?.Invoke();
            }
        }
        else
        {
            // The release is reported once: the direction is zeroed and the callback fired on the
            // frame the stick goes idle.
            if (holdFlag)
            {
                holdFlag = false;
                lastDirection = Vector2.zero;

                onInputChanged?.Invoke();
            }
        }


        return inputDIrectStarted;
    }

    /// <summary>
    /// Reads and maps the stick like UpdateMovingInput, but on a change it picks the stored
    /// direction by hold mode. On release it stores the fallback direction instead of zero, so the
    /// released aim looks the way the player was moving or facing.
    /// </summary>
    private bool UpdateAimInput(
        UIJoystick joystick,
        KeyCode vertPositive,
        KeyCode vertNegative,
        KeyCode horPositive,
        KeyCode horNegative,
        ref bool holdFlag,
        ref Vector2 lastDirection,
        Action onInputChanged)
    {
        bool inputDIrectStarted = false;
        float inputVerticaltAPI = 0f;
        float inputHorAPI = 0f;


        if (!inputDIrectStarted)
        {
            inputDIrectStarted = joystick.State != UIJoystickState.undefined;

            inputHorAPI = joystick.State != UIJoystickState.undefined ? joystick.Position.x : 0f;
            inputVerticaltAPI = joystick.State != UIJoystickState.undefined ? joystick.Position.y : 0f;
        }


        if (inputDIrectStarted)
        {
            Vector2 newDirection = new Vector2(inputHorAPI, inputVerticaltAPI).normalized;

            if (newDirection != Vector2.zero)
            {
                Vector3 movementDirection = new Vector3(newDirection.x, 0f, newDirection.y);

                movementDirection =
                    Quaternion.Euler(
                        new Vector3(
                            GameLogic.Instance.cameraController.eulerAngles.x,
                            180f + GameLogic.Instance.cameraController.eulerAngles.y,
                            0f)) *
                    -movementDirection;

                newDirection = new Vector2(movementDirection.x, movementDirection.z);
            }

            bool changed = lastDirection != newDirection;

            if (!holdFlag)
            {
                holdFlag = true;
                changed = true;
            }

            if (changed)
            {
                // Raw stick components are compared, not the normalized ones: Position (0.3, 0.2)
                // keeps hold mode and the fallback direction, while (0.6, 0.1) switches to the
                // stick direction and blocks hold mode until release.
                if (!CanAimHoldMode ||
                    Mathf.Abs(inputVerticaltAPI) > 0.5f || Mathf.Abs(inputHorAPI) > 0.5f)
                {
                    lastDirection = newDirection;
                    isAimHoldMode = false;
                    CanAimHoldMode = false;
                }
                else
                {
                    lastDirection = lastNoZeroMovementDirection;
                    isAimHoldMode = true;
                }

                onInputChanged?.Invoke();
            }
        }
        else
        {
            if (holdFlag)
            {
                holdFlag = false;
                lastDirection = lastNoZeroMovementDirection;
                // Release re-enables hold mode for the next touch.
                CanAimHoldMode = true;

                onInputChanged?.Invoke();
            }
        }


        return inputDIrectStarted;
    }

    /// <summary>
    /// Forwards the call to both joysticks.
    /// </summary>
    public void HideCoroutineShowDynamicJoystick()
    {
        movementJoystick.HideCoroutineShowDynamicJoystick();
        aimJoystick.HideCoroutineShowDynamicJoystick();
    }

    public void ResetCoroutineShowDynamicJoystick()
    {
        movementJoystick.ResetCoroutineShowDynamicJoystick();
        aimJoystick.ResetCoroutineShowDynamicJoystick();
    }

    #endregion // Methods
}
