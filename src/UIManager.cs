/*
 * Base NGUI screen controller that routes Unity lifecycle callbacks into virtual Do* hooks for
 * subclasses, and offers shared helpers for screen measurement, tweens, child cloning and quality
 * presets. Listeners are attached in OnEnable, but DoOnEnable is deferred to the next play-mode
 * Update through the mEnabled flag, which OnDisable clears. OnApplicationQuit sets isShuttingDown
 * so that disables during quit skip the DoOnDisable teardown. camWidth and camHeight are refreshed
 * on enable and, in the editor outside play mode, on every Update.
 */
using System;
using System.Collections.Generic;
using SyvaNix;
using SyvaNix.Common;
using UnityEngine;

public class UIManager : CachedMonoBehaviour
{
    [HideInInspector]
    public float camWidth;
    [HideInInspector]
    public float camHeight;

    public readonly float minCamHeight = 640f;
    public readonly float maxCamHeight = 650f;

    public Camera mCamera;
    public Camera mCamera3D;

    /// <summary>
    /// Filled by UpdateScreenSize from mCamera's parents; stays null when no UIRoot is found there.
    /// </summary>
    protected UIRoot mRoot;

    UICamera mUICamera;
    /// <summary>
    /// False until the first play-mode Update after enabling, which then runs DoOnEnable once;
    /// OnDisable resets it so the next enable runs it again.
    /// </summary>
    bool mEnabled;
    /// <summary>
    /// Set only by OnApplicationQuit; while true, OnDisable no longer calls DoOnDisable.
    /// </summary>
    protected bool isShuttingDown;

    protected UICamera UICamera
    {
        get
        {
            mUICamera = mUICamera && mUICamera ? mUICamera : mCamera.GetComponent<UICamera>();
            return mUICamera;
        }
    }

    protected override void DoAwake()
    {
        base.DoAwake();
        // In play mode, active child labels start empty. Inactive labels are not returned by
        // GetComponentsInChildren(false) and keep their text.
        if (Application.isPlaying)
        {
            var labels = GetComponentsInChildren<UILabel>(false);
            foreach (var current in labels)
            {
                current.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Listeners are attached right away, while DoOnEnable waits for Update, so subclasses can rely
    /// on listeners being in place before their enable logic runs.
    /// </summary>
    protected void OnEnable()
    {
        SetupAllEventListners();
        UpdateScreenSize();
    }

    protected virtual void DoOnEnable()
    {
    }

    protected void OnDisable()
    {
        // Outside play mode nothing is torn down and mEnabled is left as it is.
        if (Application.isPlaying)
        {
            mEnabled = false;
            if (!isShuttingDown)
            {
                DoOnDisable();
            }
        }
    }

    /// <summary>
    /// Overrides should call base, or RemoveAllEventListeners is skipped and the listeners added in
    /// OnEnable stay attached.
    /// </summary>
    protected virtual void DoOnDisable()
    {
        RemoveAllEventListeners();
    }

    protected virtual void SetupAllEventListners()
    {
    }

    protected virtual void RemoveAllEventListeners()
    {
    }

    protected void Update()
    {
        // Runs DoOnEnable on the first play-mode frame after each enable, before that frame's
        // DoUpdate.
        if (Application.isPlaying && !mEnabled)
        {
            mEnabled = true;
            DoOnEnable();
        }
        DoUpdate();
    }

    protected virtual void DoUpdate()
    {
        // Only edit-mode refresh of camWidth and camHeight; in play mode they are updated only
        // from OnEnable.
        if (Application.isEditor && (!Application.isPlaying) && mCamera != null)
        {
            UpdateScreenSize();
        }
    }

    protected void LateUpdate()
    {
        DoLateUpdate();
    }

    protected virtual void DoLateUpdate()
    {
    }

    protected void FixedUpdate()
    {
        DoFixedUpdate();
    }

    protected virtual void DoFixedUpdate()
    {
    }

    void OnApplicationPause(bool paused)
    {
        DoOnPause(paused);
    }

    protected virtual void DoOnPause(bool paused)
    {
    }

    protected void OnApplicationQuit()
    {
        // Must be set before the disables that follow a quit, so OnDisable can tell them apart
        // from normal disables.
        this.isShuttingDown = true;
        DoOnApplicationQuit();
    }

    protected virtual void DoOnApplicationQuit()
    {
    }

    protected void OnLevelWillUnload()
    {
        DoOnLevelWillUnload();
    }

    protected virtual void DoOnLevelWillUnload()
    {
    }

    protected void UpdateScreenSize()
    {
        if (mCamera != null)
        {
            camWidth = mCamera.pixelWidth;
            camHeight = mCamera.pixelHeight;
            // With a UIRoot, the height comes from its activeHeight and the width follows the
            // camera aspect. For example, activeHeight 640 and aspect 1.5 give 640 by 960. Without
            // one, raw pixel sizes are kept.
            mRoot = NGUITools.FindInParents<UIRoot>(mCamera.gameObject);
            if (mRoot != null)
            {
                camHeight = mRoot.activeHeight;
                camWidth = mRoot.activeHeight * mCamera.aspect;
            }
        }
    }

    protected void Setup3DCamera(Bounds bounds3DCamera)
    {
        if (mCamera3D)
        {
            if (bounds3DCamera.size.x > 0.0f)
            {
                if (bounds3DCamera.size.y > 0.0f)
                {
                    // Resets the camera to full screen, size 1 and local origin first, so the
                    // viewport projection below is measured against that default view.
                    mCamera3D.rect = new Rect(0f, 0f, 1f, 1f);
                    mCamera3D.orthographicSize = 1f;
                    mCamera3D.transform.localPosition = Vector3.zero;
                    var bounds2DRect = new Bounds();
                    // The bounds are given in this object's local space and are converted to world
                    // space before projection.
                    bounds2DRect.center = transform.TransformPoint(bounds3DCamera.center);
                    bounds2DRect.size = transform.TransformVector(bounds3DCamera.size);
                    var cameraRect = new Bounds();
                    cameraRect.min = mCamera3D.WorldToViewportPoint(bounds2DRect.min);
                    cameraRect.max = mCamera3D.WorldToViewportPoint(bounds2DRect.max);
                    // rectX and rectY equal the projected minimum corner. For example, a viewport
                    // minimum of (0.2, 0.1) and maximum of (0.6, 0.5) give a rect at 0.2, 0.1 with
                    // size 0.4 by 0.4.
                    var rectX = cameraRect.center.x - cameraRect.extents.x;
                    var rectY = cameraRect.center.y - cameraRect.extents.y;
                    var rectWidth = cameraRect.size.x;
                    var rectHeight = cameraRect.size.y;
                    //only if it stays inside the camera screen
                    if ((rectWidth + rectX) <= 1.0f && (rectHeight + rectY) <= 1.0f)
                    {
                        // When the rect would overflow the right or top edge, the full-screen
                        // reset from above is left in place.
                        mCamera3D.orthographicSize = rectHeight;
                        mCamera3D.rect = new Rect(rectX, rectY, rectWidth, rectHeight);
                        mCamera3D.transform.position = bounds2DRect.center;
                    }
                }
            }
        }
    }

    protected void FadeGameObject(GameObject target, bool fade, bool fromBeginning, bool toBeginning, float duration, float delay = 0f, EventDelegate onFinished = null)
    {
        // When fade is true the alpha goes 1 to 0, otherwise 0 to 1. A false fromBeginning or
        // toBeginning uses the current alpha for that end instead.
        var alphaTween = UITweener.Begin<UIMultiAlphaTween>(target, duration);
        alphaTween.delay = delay;
        alphaTween.from = fromBeginning ? (fade ? 1 : 0) : alphaTween.alpha;
        alphaTween.to = toBeginning ? (fade ? 0 : 1) : alphaTween.alpha;

        // Sampling at 0 applies the start alpha at once, so a delayed tween shows no frame at the
        // old alpha.
        alphaTween.Sample(0, false);

        alphaTween.SetOnFinished(onFinished);
    }

    protected void FadeWithRotate(GameObject target, bool fade, bool startFromBegin, Vector3 begin, bool finishWithEnd, Vector3 end, float duration, float delay, EventDelegate onFinished, AnimationCurve curve = null)
    {
        var rotationTween = UITweener.Begin<TweenRotation>(target, duration);
        rotationTween.delay = delay;
        if (curve != null)
        {
            rotationTween.animationCurve = curve;
        }

        // When fade is true the rotation runs end to begin, otherwise begin to end. A false flag
        // uses the target's current world-space Euler angles for that end.
        rotationTween.from = startFromBegin ? (fade ? end : begin) : target.transform.rotation.eulerAngles;
        rotationTween.to = finishWithEnd ? (fade ? begin : end) : target.transform.rotation.eulerAngles;

        rotationTween.Sample(0, false);

        rotationTween.SetOnFinished(onFinished);
    }

    protected void TweenTransform(GameObject target, Transform fromT, Transform toT, float duration, EventDelegate onFinished = null)
    {
        var scaleTween = UITweener.Begin<TweenScale>(target, duration);
        scaleTween.from = fromT.localScale;
        scaleTween.to = toT.localScale;
        scaleTween.method = UITweener.Method.EaseInOut;

        // Scale, position and rotation tweens share the duration and easing, so they run together.
        var moveTween = UITweener.Begin<TweenPosition>(target, duration);
        moveTween.from = fromT.localPosition;
        // The destination is toT's world position expressed in fromT's parent space, so fromT must
        // have a parent.
        moveTween.to = fromT.parent.InverseTransformPoint(toT.position);
        moveTween.method = UITweener.Method.EaseInOut;
        // Only the position tween carries the callback; it stands for the whole move.
        EventDelegate.Set(moveTween.onFinished, onFinished);

        var rotationTween = UITweener.Begin<TweenRotation>(target, duration);
        rotationTween.from = fromT.localEulerAngles;
        rotationTween.to = toT.localEulerAngles;
        rotationTween.method = UITweener.Method.EaseInOut;
    }

    protected void DisableTweens(GameObject target, bool includeChildren)
    {
        // Includes inactive objects. With includeChildren false, only tweens on target itself are
        // reset and disabled.
        var childTweens = target.GetComponentsInChildren<UITweener>(true);
        foreach (var tween in childTweens)
        {
            if (!includeChildren && tween.gameObject != target)
            {
                continue;
            }
            tween.ResetToBeginning();
            tween.enabled = false;
        }
    }

    public static List<GameObject> GetChildrens(Transform target, bool hideInactive = false)
    {
        var result = new List<GameObject>();

        // Direct children only, in hierarchy order. With hideInactive set, children that are not
        // active are left out.
        for (int i = 0; i < target.childCount; i++)
        {
            var child = target.GetChild(i);
            if (child)
            {
                if (!hideInactive || NGUITools.GetActive(child.gameObject))
                {
                    result.Add(child.gameObject);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Orders children by name through a culture-sensitive String.Compare, for use with List.Sort.
    /// </summary>
    public static int SortByName( GameObject a , GameObject b )
    {
        return String.Compare(a.name , b.name);
    }

    public static List<GameObject> GetSortedChildrens(Transform target , bool hideInactive = false)
    {
        var result = UIManager.GetChildrens(target , hideInactive);
        result.Sort (SortByName);
        return result;
    }


    public static List<GameObject> CloneChildrens(Transform target, int requiredChildrensCound)
    {
        var result = new List<GameObject>();
        var childrens = UIManager.GetSortedChildrens(target);
        if (childrens.Count > 0)
        {
            //Create childrens
            for (int i = 0; i < requiredChildrensCound; i++)
            {
                // Clones the first child in name order as the template. Clones keep its local
                // scale and rotation and are named "Cell (i)".
                var childrenClone = NGUITools.AddChild(target.gameObject, childrens[0]);
                childrenClone.transform.localScale = childrens[0].transform.localScale;
                childrenClone.transform.localEulerAngles = childrens[0].transform.localEulerAngles;
                childrenClone.name = string.Format("Cell ({0})", i);
                NGUITools.SetActive(childrenClone , true);
            }

            //Update children
            childrens = UIManager.GetSortedChildrens(target);

            //Remove children with index not less than required
            for (int i = requiredChildrensCound; i < childrens.Count; i++)
            {
                // After re-sorting, children from index required upward are removed. The last one
                // in name order is deactivated rather than destroyed, so one copy stays available
                // as a template. For example, one existing child and required 3 give four
                // children; index 3 is the last one and is only deactivated.
                if ( i == childrens.Count - 1 )
                {
                    NGUITools.SetActive(childrens[i] , false);
                }
                else
                {
                    NGUITools.Destroy(childrens[i]);
                }
            }

            //Update children
            result = GetSortedChildrens( target, true);
        }

        // Returns only active children in name order, or an empty list when target had no children
        // to copy.
        return result;
    }

    /// <summary>
    /// Low preset: turns shadows off on every shadow light, disables antialiasing and sets the
    /// particle raycast budget to 0. Null lights are logged and skipped.
    /// </summary>
    protected void SetupWeakDeviceSettings()
    {
        if (GameLogic.Instance.ShadowLights != null && GameLogic.Instance.ShadowLights.Count > 0)
        {
            GameLogic.Instance.ShadowLights.ForEach(delegate(Light light)
            {
                if (light)
                {
                    light.shadows = LightShadows.None;
                }
                else
                {
                    LogWraper.LogError("ERROR: UIManager: light is NULL!");
                }
            });
        }
        QualitySettings.antiAliasing = 0;
        QualitySettings.particleRaycastBudget = 0;
    }

    /// <summary>
    /// High preset: hard shadows, 2x antialiasing and a particle raycast budget of 4. Null lights
    /// are handled as in the low preset.
    /// </summary>
    protected void SetupHighPerformanceDeviceSettings()
    {
        if (GameLogic.Instance.ShadowLights != null && GameLogic.Instance.ShadowLights.Count > 0)
        {
            GameLogic.Instance.ShadowLights.ForEach(delegate(Light light)
            {
                if (light)
                {
                    light.shadows = LightShadows.Hard;
                }
                else
                {
                    LogWraper.LogError("ERROR: UIManager: light is NULL!");
                }
            });
        }
        QualitySettings.antiAliasing = 2;
        QualitySettings.particleRaycastBudget = 4;
    }
}
