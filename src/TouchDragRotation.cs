using UnityEngine;

/// <summary>
/// Helper script to allow objects controlled by the NGUI
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TouchDragRotation : MonoBehaviour
{
    private Camera		mCamera;
    private Collider	mCollider;
    private bool		isShuttingDown		= false;
    private bool		isEnabled			= false;
    private bool		mEnabled			= false;

    private Lean.LeanFinger dragFinger;

    public Vector2	rotationSpeed		= Vector2.zero;
    public float	smoothTime			= 0.15f;
    public bool		restoreRotation		= true;

    private Vector3	appliedRotation		= Vector3.zero;
    private Vector3	targetRotation		= Vector3.zero;
    private Vector3	currentRotation		= Vector3.zero;
    private Vector3	currentRotationVelocity= Vector3.zero;

    /// <summary>
    /// While the application quits, event subscriptions are not removed anymore.
    /// </summary>
    private void OnApplicationQuit()
    {
        // Marks the quit so the OnDisable that follows skips unsubscribing from the touch events.
        isShuttingDown = true;
    }

    private void OnEnable()
    {
        IsEnabled = true;
    }

    private void OnDisable()
    {
        IsEnabled = false;
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }

        set
        {
            isEnabled = value;
            if (!isEnabled)
            {
                if(!isShuttingDown)
                    RemoveAllEventListners();
                // Clearing this makes the next Update after re-enabling redo the one-time setup:
                // look up the camera and collider, subscribe, and re-read the pose.
                mEnabled = false;
            }
        }
    }

    /// Unity doesn't differentiate between disabled and enabled scripts.
    /// In order all scripts which are rendering UI ExecuteInEditMode Our Helper scripts should implement this behavior.
    /// because of this comes a problem - scripts awake all the time and time to time look for their initial properties
    /// ant overwrite changed one It may cause problems into te development.
    /// In order to prevent it we have to implement sa custom "Awake" functionallity
    private void Update()
    {
        if (IsEnabled)
        {
            // Subscriptions are added here and removed in the IsEnabled setter, so each enable
            // cycle subscribes exactly once.
            if (!mEnabled)
            {
                mEnabled = true;

                mCamera				= GetComponentInParent<Camera>();
                mCollider			= GetComponent<BoxCollider>();
                SetupAllEventListners();

                // Starts from the current angles so enabling never snaps the object. Resetting
                // appliedRotation makes this pose the one a restore returns to.
                targetRotation 		= currentRotation = transform.localEulerAngles;
                appliedRotation 	= Vector3.zero;
            }

            UpdateRotation();
        }
    }

    private void SetupAllEventListners()
    {
        Lean.LeanTouch.OnFingerDown		+=OnFingerDown;
        Lean.LeanTouch.OnFingerUp		+=OnFingerUp;
    }

    private void RemoveAllEventListners()
    {
        Lean.LeanTouch.OnFingerDown		-=OnFingerDown;
        Lean.LeanTouch.OnFingerUp		-=OnFingerUp;
    }

    private void OnFingerDown(Lean.LeanFinger finger)
    {
        // Touches that start inside DevUI.LastScreenRect never start a drag.
        if (!enabled || finger == null || DevUI.LastScreenRect.Contains(finger.StartScreenPosition))
            return;

        RaycastHit hit;

        // Only a finger whose start ray hits this object's own collider within 10000 units becomes
        // the drag finger.
        if (mCollider.Raycast(finger.GetStartRay(mCamera), out hit, 10000.0f) == true)
        {
            dragFinger 		= finger;

            // Drops any target left from a restore still in progress, so the drag continues from
            // the pose shown now.
            targetRotation 	= currentRotation = transform.localEulerAngles;
        }
    }

    private void OnFingerUp(Lean.LeanFinger finger)
    {
        if (finger == dragFinger)
        {
            dragFinger 					= null;

            if(restoreRotation)
            {
                // % keeps the sign, so 370 becomes 10 and -370 becomes -10. This stops the restore
                // from spinning back through whole turns.
                appliedRotation.x 		= appliedRotation.x % 360.0f;
                appliedRotation.y 		= appliedRotation.y % 360.0f;
                appliedRotation.z 		= appliedRotation.z % 360.0f;

                // appliedRotation holds every smoothed change since enable, so this target is the
                // pose taken at enable, less whole turns.
                targetRotation      	= currentRotation - appliedRotation;
            }
        }
    }

    private void UpdateRotation()
    {
        if (dragFinger != null)
        {
            // A vertical drag turns the object around x and a horizontal drag around y. With the
            // default zero rotationSpeed a drag has no effect.
            targetRotation.x	   += dragFinger.ScaledDeltaScreenPosition.y * rotationSpeed.x;
            targetRotation.y	   -= dragFinger.ScaledDeltaScreenPosition.x * rotationSpeed.y;
        }

        // SmoothDamp works on each Euler component without wrapping, so targets may go past 360.
        Vector3 newRotation = Vector3.SmoothDamp(currentRotation, targetRotation, ref currentRotationVelocity, smoothTime);

        appliedRotation	       += newRotation - currentRotation;
        currentRotation			= newRotation;

        transform.localEulerAngles = currentRotation;
    }
}
