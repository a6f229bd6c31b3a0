/*
 * Builds a pop-up that shows a text message with randomly scattered blood spots, and is meant to
 * be subclassed. ShowMessageAnimation runs the text step, then the blood step, and then schedules
 * the hide step with HideMessageAnimationDelay. The text and hide steps are empty here, so
 * subclasses supply them. GenerateBloodSpots fills activeBloodSpots from bloodSpotsBool, and
 * AddBloodSpotsToPool must be called once the pop-up is done to hand those spots back. The timing
 * fields chain together: the blood groups start when the label finishes appearing and then follow
 * each other at a fixed step.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

/// <summary>
/// The controller for the UI view didsplaying players achievment in a shooter game.
/// </summary>
public class BaseAchievmentUIAnimatorController : UIManager
{
    #region Variables
    [SerializeField] protected UILabel messageUILabel;
    [SerializeField] protected GameObject bloodSpotPrefab;

    /// <summary>
    /// Each group is the parent of its own spots and is scaled and faded in as one unit.
    /// </summary>
    [SerializeField] protected List<Transform> bloodGroups = new List<Transform>();
    protected GameObjectsPool<Transform> bloodSpotsBool = new GameObjectsPool<Transform>();
    /// <summary>
    /// Holds the spots handed out by the last GenerateBloodSpots call; AddBloodSpotsToPool returns
    /// them and empties this list.
    /// </summary>
    protected List<Transform> activeBloodSpots = new List<Transform>();

    /// <summary>
    /// Nothing in this class sets it, so it stays 0 unless a subclass assigns it;
    /// BloodGroupsDefaultDelay then equals the label's 0.3 s appearance duration.
    /// </summary>
    protected float messageUILabelAppearenceDelay;
    protected float moveUpDelay = 0.4f;
    [SerializeField] protected int minGroupBloodSpotsCount = 3;
    [SerializeField] protected int maxGroupBloodSpotsCount = 6;
    [SerializeField] protected float minBloodSpotScale = 1.0f;
    [SerializeField] protected float maxBloodSpotScale = 10.0f;
    [SerializeField] protected Bounds bloodSpotsSpawnArea = new Bounds();
    protected float bloodGroupsStepDelay = 0.03f;
    protected float showBloodGroupsDuration = 0.08f;
    protected float showingDuration = 2.0f;
    protected float messageUILabelAppearenceDuration = 0.3f;
    #endregion

    #region Properties
    protected virtual float MoveUpDuration { get { return 3.0f; } }
    /// <summary>
    /// Blood groups wait until the label has finished appearing: with a 0 delay and the 0.3 s
    /// duration they start at 0.3 s.
    /// </summary>
    protected float BloodGroupsDefaultDelay { get { return messageUILabelAppearenceDelay + messageUILabelAppearenceDuration; } }
    protected virtual float HideMessageAnimationDelay { get { return 0.0f; } }
    #endregion

    #region Methods
    public virtual void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        ShowTextMessageAnimation(messages);
        ShowBloodSpotsAnimation();
        // The hide step is scheduled right away with a delay, so it overlaps the show tweens
        // instead of waiting for them; in this class that delay is 0.
        HideMessageAnimation(onFinished, HideMessageAnimationDelay);
    }

    protected virtual void ShowTextMessageAnimation(params string[] messages)
    {
    }

    protected virtual void ShowBloodSpotsAnimation()
    {
        GenerateBloodSpots();
        for (int i = 0; i < bloodGroups.Count; i++)
        {
            if (bloodGroups[i])
            {
                TweenScale groupTweenScale = UITweener.Begin<TweenScale>(bloodGroups[i].gameObject, showBloodGroupsDuration);
                // Groups start one after another: with the defaults, group 2 starts at 0.3 + 0.03
                // * 2 = 0.36 s and grows from half to full size in 0.08 s.
                groupTweenScale.delay = BloodGroupsDefaultDelay + bloodGroupsStepDelay * i;
                groupTweenScale.from = Vector3.one * 0.5f;
                groupTweenScale.to = Vector3.one;
                groupTweenScale.style = UITweener.Style.Once;
                groupTweenScale.method = UITweener.Method.Linear;
                // Sampling at 0 applies the start scale at once, so the group sits at half size
                // during its delay instead of showing at full size.
                groupTweenScale.Sample(0f, false);

                // The fade lasts 1.5 times as long as the scale tween (0.12 s with the defaults)
                // and shares its delay, so the group is still turning opaque just after it reaches
                // full size.
                UIMultiAlphaTween alphaTween = UITweener.Begin<UIMultiAlphaTween>(bloodGroups[i].gameObject, showBloodGroupsDuration * 1.5f);
                alphaTween.delay = groupTweenScale.delay;
                alphaTween.from = 0;
                alphaTween.to = 1;
                alphaTween.style = UITweener.Style.Once;
                alphaTween.method = UITweener.Method.Linear;
                alphaTween.Sample(0f, false);
            }
            else
            {
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodGroups[" + i + "] is NULL!");
            }
        }
    }

    public virtual void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        
    }

    public virtual void HideMessage()
    {
        
    }

    protected virtual void GenerateBloodSpots()
    {
        activeBloodSpots.Clear();
        for (int i = 0; i < bloodGroups.Count; i++)
        {
            if (bloodGroups[i])
            {
                // Random.Range on ints excludes the upper bound, so the + 1 makes the count run
                // from min to max inclusive: 3 to 6 with the defaults.
                int numBloodSpotsInGroup = minGroupBloodSpotsCount + UnityEngine.Random.Range(0, maxGroupBloodSpotsCount - minGroupBloodSpotsCount + 1);
                for (int j = 0; j < numBloodSpotsInGroup; j++)
                {
                    Transform bloodSpotTransform = bloodSpotsBool.Pop(bloodSpotPrefab);
                    if (bloodSpotTransform)
                    {
                        bloodSpotTransform.parent = bloodGroups[i];
                        // The float Range includes both ends, so with the defaults each spot gets
                        // one uniform scale between 1 and 10.
                        bloodSpotTransform.localScale = Vector3.one * UnityEngine.Random.Range(minBloodSpotScale, maxBloodSpotScale);
                        // x and y are picked inside the spawn area's box in the group's local
                        // space, while z keeps the value the spot already had.
                        bloodSpotTransform.localPosition = new Vector3(bloodSpotsSpawnArea.center.x + UnityEngine.Random.Range(-bloodSpotsSpawnArea.extents.x, bloodSpotsSpawnArea.extents.x), 
                            bloodSpotsSpawnArea.center.y + UnityEngine.Random.Range(-bloodSpotsSpawnArea.extents.y, bloodSpotsSpawnArea.extents.y), bloodSpotTransform.localPosition.z);
                        activeBloodSpots.Add(bloodSpotTransform);
                    }
                    else
                    {
                        LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodSpotTransform is NULL!");
                    }
                }
            }
            else
            {
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: bloodGroups[" + i + "] is NULL!");
            }
        }
    }

    protected void AddBloodSpotsToPool()
    {
        // Returning the spots and clearing the list means a second call does nothing, so both the
        // fade callback and an immediate hide can call it.
        if (activeBloodSpots != null && activeBloodSpots.Count > 0)
        {
            for (int i = 0; i < activeBloodSpots.Count; i++)
            {
                // Destroyed spots compare as null under Unity's rules and are skipped rather than
                // pushed back.
                if (activeBloodSpots[i])
                {
                    bloodSpotsBool.Push(activeBloodSpots[i], true);
                }
            }
            activeBloodSpots.Clear();
        }
    }

    protected virtual void OnDrawGizmos()
    {
        // Using this object's matrix draws the area in local units around the pop-up, shown in red
        // in the Scene view.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(bloodSpotsSpawnArea.center, bloodSpotsSpawnArea.size);
    }
    #endregion
}
