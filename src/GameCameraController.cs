/*
 * Makes a Unity camera follow a target from a fixed angle, placing it 500 units back along a
 * direction built from configured Euler angles and the target's up vector. LateUpdate calls
 * UpdateCamera each frame with smoothing, while SetTarget calls it with instant snapping. Zoom
 * steps linearly toward desiredZoom and scales the orthographic size. SetupWithSFSObject
 * overwrites the tuning values from a server-supplied object. Shakes offset the camera's parent
 * transform through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapCameraEulerAngles
{
    /// <summary>
    /// The Range attribute only limits the inspector slider; values set from code are not clamped.
    /// </summary>
    [Range(0, 360)]
    public float x;

    [Range(0, 360)]
    public float y;
}

public class GameCameraController : MonoBehaviour, ISFSSetupable {

    public Camera mCamera;

    public GameObject target;
    /// <summary>
    /// Use world space size for camera
    /// </summary>
    public float cameraSize = 10;
    /// <summary>
    /// Use euler angles to define default rotaion for camera
    /// </summary>
    public MapCameraEulerAngles eulerAngles = new MapCameraEulerAngles();
    /// <summary>
    /// Camera will focus on the point computed from the target
    /// Use bias and bias distance to change its default position
    /// </summary>
    public Vector3 desiredBiasVector = Vector3.zero;
    /// <summary>
    /// Maximum offset from focus player
    /// </summary>
    public Vector2 biasDistance = new Vector2(2f, 3);
    /// <summary>
    /// You can damp this value to balance between instantiated movement and smoothly transition
    /// </summary>
    public Vector3 currentBiasVector = Vector3.zero;
    public float moveSmoothTime = 0.1f;
    /// <summary>
    /// Большой показатель - инерция при обновлении фокусной точки позиции камеры
    /// </summary>
    public float biasSmoothTime = 0.5f;

    public float speedUpZoom = 1;
    /// <summary>
    /// Zoom change per second; desiredZoom and currentZoom multiply cameraSize.
    /// </summary>
    public float zoomVelocity = 0.25f;
    public float desiredZoom = 1;
    
    private Coroutine playShakeCoroutine = null;


    /// <summary>
    /// SmoothDamp velocity state; these must persist across frames for the damping to be
    /// continuous.
    /// </summary>
    private Vector3 currentBiasSmoothVelocity = Vector3.zero;
    private Vector3 currentMoveSmoothVelocity = Vector3.zero;
    private Vector3 currentRotationSmoothVelocity = Vector3.zero;

    private float currentZoom = 1f;

    private Transform mCameraCachedTransform;
    private Transform mCameraCachedTransformParent;

    protected Transform MCameraCachedTransform
    {
        get
        {
            // Unity's Object bool conversion treats a destroyed transform as missing, so the cache
            // is refetched from mCamera.
            mCameraCachedTransform = mCameraCachedTransform ? mCameraCachedTransform : mCamera.transform;
            return mCameraCachedTransform;
        }
    }
    protected Transform MCameraCachedTransformParent
    {
        get
        {
            // The shake coroutine reads and writes this transform, so the camera needs a parent.
            mCameraCachedTransformParent = mCameraCachedTransformParent ? mCameraCachedTransformParent : MCameraCachedTransform.parent;
            return mCameraCachedTransformParent;
        }
    }
    private Transform mTrans;
    public Transform CachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    //-----------------------------------------------
    public void SetupWithSFSObject(Sfs2X.Entities.Data.SFSObject sfsObject)
    {
        speedUpZoom = sfsObject.GetFloat("camSpeedUpZoom");
        zoomVelocity = sfsObject.GetFloat("camZoomVelocity");
        // Halved because orthographicSize is half the visible vertical extent.
        cameraSize = sfsObject.GetFloat("camVisibleDistance")/2;

        // Both arrays must hold at least two floats; camAngles gives pitch then yaw offset.
        var angles = sfsObject.GetFloatArray("camAngles");
        eulerAngles.x = angles[0];
        eulerAngles.y = angles[1];

        // bd[0] scales the bias on x and bd[1] on z.
        var bd = sfsObject.GetFloatArray("camBiasDistance");
        biasDistance.x = bd[0];
        biasDistance.y = bd[1];

        moveSmoothTime = sfsObject.GetFloat("camMoveSmoothTime");
        biasSmoothTime = sfsObject.GetFloat("camBiasSmoothTime");
    }

    //-----------------------------------------------
    void LateUpdate()
    {
        // LateUpdate runs after Update, so target movement made this frame is already applied.
        UpdateCamera(false);
    }

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;
        // Snapping avoids a smoothed sweep from the previous target.
        UpdateCamera(true);
    }

    #region Custom method

    /// <summary>
    /// Update camera view and position
    /// </summary>
    public void UpdateCamera(bool instantly)
    {
        if (mCamera == null || target == null)
        {
            return;
        }

        #region camera zoom
            if (currentZoom != desiredZoom)
            {
                if (instantly)
                {
                    currentZoom = desiredZoom;
                }
                else
                {
                    // Linear step toward the goal; with zoomVelocity 0.25 and 0.02 s frames, 1 to
                    // 1.2 takes 40 frames.
                    var zoomDirectionSign = desiredZoom > currentZoom ? 1f : -1f;
                    currentZoom += zoomDirectionSign * zoomVelocity * Time.deltaTime;

                    // If the step crossed desiredZoom the sign flips, so zoom is clamped to the
                    // goal instead of oscillating.
                    var currentZoomDirectionSign = desiredZoom > currentZoom ? 1f : -1f;
                    if (currentZoomDirectionSign != zoomDirectionSign)
                        currentZoom = desiredZoom;
                }
            }
        #endregion

        // compute the new focus point 
        currentBiasVector = Vector3.SmoothDamp(currentBiasVector, desiredBiasVector, ref currentBiasSmoothVelocity, biasSmoothTime);
        // Bias y is ignored; bias (1,0,0.5) with biasDistance (2,3) shifts the focus by (2,0,1.5).
        var playerPos = target.transform.position + new Vector3(currentBiasVector.x * biasDistance.x, 0, currentBiasVector.z * biasDistance.y);

        // Direction from the focus toward the camera; the camera faces its negation.
        var newRotationDir = Quaternion.Euler(eulerAngles.x, 180 + eulerAngles.y, 0) * target.transform.up;
        var desiredRotation3DirectionUpdated = instantly ? newRotationDir * -1 : Vector3.SmoothDamp(MCameraCachedTransform.forward, newRotationDir * -1, ref currentRotationSmoothVelocity, 0.1f);

        // With an orthographic camera this distance does not change apparent size, only placement
        // relative to the clip planes.
        var desiredPosUpdated = playerPos + (newRotationDir.normalized * 500);
        // Both position and facing damp with a fixed 0.1 s smooth time.
        var desiredMoveUpdated = instantly ? desiredPosUpdated : Vector3.SmoothDamp(MCameraCachedTransform.position, desiredPosUpdated, ref currentMoveSmoothVelocity, 0.1f);

        // move camera
        MCameraCachedTransform.position = desiredMoveUpdated;
        MCameraCachedTransform.forward = desiredRotation3DirectionUpdated;

        #region ZOOM variables by properties
        // For example, zoom 1.2 and cameraSize 10 give orthographicSize 12.
        mCamera.orthographicSize = currentZoom * cameraSize;
        #endregion
    }


    #region Camera shaking
    public void PlayShake(float period = 0.070f, float deltaMagnitude = 0.64f)
    {
        // Only one shake runs at a time; calls made during a shake are ignored.
        if (playShakeCoroutine == null)
        {
            playShakeCoroutine = StartCoroutine(PlayShakeCoroutine(period, deltaMagnitude));
        }
    }

    IEnumerator PlayShakeCoroutine(float period, float deltaMagnitude)
    {
        var minRange = 0.1f;
        var maxRange = 1f;
        // Random xy direction, each axis 0.1 to 1 in size with a random sign, then normalized.
        var directionDelta = (Vector3.up * UnityEngine.Random.Range(minRange, maxRange) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f))
            + Vector3.left * UnityEngine.Random.Range(minRange, maxRange) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f))).normalized;
        // Scaling by 1000 before clamping yields a vector of length exactly deltaMagnitude.
        var delta = Vector3.ClampMagnitude(directionDelta * 1000, deltaMagnitude);
        var targetPosition = delta;
        var countShakes = 3;
        // Three swings, each to the opposite side at half size: 0.64, -0.32, 0.16 by default.
        for (var i = 0; i < countShakes; i++)
        {
            // Exact equality ends the loop because MoveTowards lands on the target once the step
            // covers the remaining distance.
            while (MCameraCachedTransformParent.localPosition != targetPosition)
            {
                // Speed is the current amplitude divided by period/3, e.g. 0.64 / 0.0233 per
                // second by default.
                MCameraCachedTransformParent.localPosition = Vector3.MoveTowards(MCameraCachedTransformParent.localPosition, targetPosition,
                    Time.deltaTime / (period / countShakes) * delta.magnitude);
                yield return null;
            }
            delta *= -0.5f;
            targetPosition = delta;
        }

        while (MCameraCachedTransformParent.localPosition != Vector3.zero)
        {
            MCameraCachedTransformParent.localPosition = Vector3.MoveTowards(MCameraCachedTransformParent.localPosition, 
                Vector3.zero, (Time.deltaTime / 0.001f) * MCameraCachedTransformParent.localPosition.magnitude);
            yield return null;
        }

        // Clearing the handle lets the next PlayShake start.
        playShakeCoroutine = null;
    }
    #endregion
    #endregion
}
