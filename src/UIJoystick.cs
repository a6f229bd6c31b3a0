/*
 * Turns one finger's drag inside a tap field into a normalized stick vector, Position, and fades
 * the joystick's sprites to match. The press callback sets isPressed. Update then claims a finger
 * in the tap field, eases the foreground sprite toward it within a clamp radius and derives
 * Position from the sprite's offset. LateUpdate turns changes of state into fade tweens. In
 * dynamic mode the joystick recenters where a touch begins, and a coroutine periodically moves it
 * back and flashes it. Claimed finger ids live in a static list, so an instance skips fingers
 * another already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIWidget))]
public class UIJoystick : CachedMonoBehaviour
{
	/// <summary>
	/// Shared by every instance. An id is added when claimed in Update and removed in ResetJoystick
	/// or OnPress, and Update skips ids already listed here.
	/// </summary>
	private static List<int> lockedFingers = new List<int>();

	public delegate void OnActiveStateChanged(bool active);
		
	private UIJoystickState state;
	
	public float Sensitivity = 30f;

	[SerializeField] protected UISprite fgUISprite;
	[SerializeField] protected UISprite innerElementSprite;
	[SerializeField] protected GameObject outerPartsParent;
	[SerializeField] protected GameObject outerElementsParent;

	/// <summary>
	/// Tap field rectangle in local space. Start floors its size into the tap field widget's width
	/// and height, and the gizmo draws it in gray.
	/// </summary>
	[SerializeField] protected Bounds relativeJoystickBounds;
	[SerializeField] protected Transform contentGroupTransform;
	/// <summary>
	/// Maximum knob travel. Start builds guiTchOffset as (d, d), so the clamp radius is d·√2: about
	/// 141.4 for the default 100.
	/// </summary>
	[SerializeField] protected float guiTouchOffset = 100f;
	[SerializeField] protected Vector2 position = Vector2.zero;
	[SerializeField] protected GameObject alphaGroupObject;

	[SerializeField] protected Color normalJoystickColor = new Color(1f, 1f, 1f, 0.5f);
	[SerializeField] protected Color normalInnerPartColor = Color.white;
	[SerializeField] protected UIWidget tapFieldUIWidget;
	[SerializeField] protected UIRoot uiRoot;

	/// <summary>
	/// Rest point of the knob in the content group's space; Start copies it into
	/// fgUISpriteDefaultPosition.
	/// </summary>
	[SerializeField] protected Vector2 guiCenter = Vector2.zero;

	public bool isDynamicGuiCenter;
	public bool hideJoystickWhenDynamic;
	public bool isTutorial;
	
	private Vector2 fgUISpriteDefaultPosition = Vector2.zero;
	private bool highLightColor;			
	private bool isPressed;
	private int lastFingerId = -1;
	private Vector2 guiTchOffset = Vector2.zero;
	private Bounds tapFieldUIWidgetBounds;
	private Vector2 guiTouchPos = Vector2.zero;
	private Vector3 defaultLocalPosition = Vector3.zero;
	/// <summary>
	/// Starting as moved makes the first undefined state after enabling count as a change, so
	/// LateUpdate runs DeactivateJoystick.
	/// </summary>
	private UIJoystickState lastUIJoystickState = UIJoystickState.moved;

	private Camera parentCamera;
	public OnActiveStateChanged onActiveStateChanged;

	private Coroutine showDynamicJoystickCoroutine;

	public UIJoystickState State { get { return state; } }
	public Transform FgUISpriteTransform { get { return fgUISprite == null ? null : fgUISprite.transform; } }
	public Vector2 Position { get { return position; } }
	protected Camera ParentCamera
	{
		get
		{
			parentCamera = (parentCamera == null) ? GetComponentInParent<Camera>() : parentCamera;
			return parentCamera;
		}
	}
	private void OnEnable()
	{
		lastUIJoystickState = UIJoystickState.moved;
		isPressed = false;
		if (onActiveStateChanged != null)
		{
			onActiveStateChanged(true);
		}
	}
	
	/// <summary>
	/// contentGroupTransform must be assigned by this point. The tap field bounds are computed once
	/// here, and Update tests every touch against this cached value.
	/// </summary>
	private void Start()
	{
		if (tapFieldUIWidget)
		{
			tapFieldUIWidget.width =  Mathf.FloorToInt(relativeJoystickBounds.size.x);
			tapFieldUIWidget.height = Mathf.FloorToInt(relativeJoystickBounds.size.y);
			tapFieldUIWidgetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(tapFieldUIWidget.transform);
		}

		ReturnJoystickToDefaultColor(0.1f);
		fgUISpriteDefaultPosition = guiCenter;
		guiTchOffset = new Vector2(guiTouchOffset, guiTouchOffset);
		defaultLocalPosition = contentGroupTransform.localPosition;
	}
	
	private void Update()
	{
        // The state check makes the reset run once per release rather than on every idle frame.
        if (!isPressed)
		{
            if (state != UIJoystickState.undefined)
            {
            	state = UIJoystickState.undefined;
                ResetJoystick();
            }
			return;
        }

        Touch[] touches = Input.touches;
        int touchCount = touches.Length;
		
	    // state stays undefined this frame unless the claimed finger's touch is processed below,
	    // and LateUpdate reacts to that value.
	    state = UIJoystickState.undefined;

        // Being pressed with no touches resets the joystick every frame, leaving Position at zero.
        if (touchCount == 0)
        {
            ResetJoystick();
        }

        for (var i = 0; i < touchCount; i++)
        {
            Touch t = touches[i];
            int id = t.fingerId;
            Vector2 newPosition = t.position;
            TouchPhase touchPhase = t.phase;
            Vector3 realPosition = ParentCamera.ScreenToWorldPoint(newPosition);

            // A finger is claimed only when none is held, no other instance holds it and its touch
            // is inside the tap field. The first such touch in the array wins.
            if (lastFingerId == -1 && !lockedFingers.Contains(id) && tapFieldUIWidgetBounds.Contains(realPosition))
            {
            	lastFingerId = id;
				lockedFingers.Add(lastFingerId);
			}

            if (lastFingerId != id)
				continue;

            // Dynamic mode: on a new touch the group moves so that guiCenter sits under it, then
            // is clamped so the group stays inside the UI root's active area.
            if (isDynamicGuiCenter && touchPhase == TouchPhase.Began)
            {
                contentGroupTransform.localPosition = (Vector2)transform.InverseTransformPoint(realPosition) - guiCenter;

                Bounds contentGroupRelativeBounds = NGUIMath.CalculateRelativeWidgetBounds(uiRoot.transform, contentGroupTransform);

                // This is the farthest center that keeps the group on screen, on the side where
                // the group lies. Example: with ActiveWidth 1280, extents.x 150 and center.x > 0,
                // x is 640 - 150 = 490. It is then converted to this transform's space and used as
                // a symmetric ±limit.
                Vector2 activeCenter = new Vector2(
                    contentGroupRelativeBounds.center.x > 0f ? uiRoot.ActiveWidth * 0.5f - contentGroupRelativeBounds.extents.x :
                                          -uiRoot.ActiveWidth * 0.5f + contentGroupRelativeBounds.extents.x,
                    contentGroupRelativeBounds.center.y > 0f ? uiRoot.activeHeight * 0.5f - contentGroupRelativeBounds.extents.y :
                                          -uiRoot.activeHeight * 0.5f + contentGroupRelativeBounds.extents.y);

                Vector3 activeCenterGlobal = uiRoot.transform.TransformPoint(activeCenter);
                Vector3 activeCenterRelative = transform.InverseTransformPoint(activeCenterGlobal);
                contentGroupTransform.localPosition = new Vector3(Mathf.Clamp(contentGroupTransform.localPosition.x, -Mathf.Abs(activeCenterRelative.x), Mathf.Abs(activeCenterRelative.x)),
                                                                  Mathf.Clamp(contentGroupTransform.localPosition.y, -Mathf.Abs(activeCenterRelative.y), Mathf.Abs(activeCenterRelative.y)),
                                                                  contentGroupTransform.localPosition.z);
                    
                guiTouchPos = Vector2.zero;
            }
            else
            {
                guiTouchPos = (Vector2)contentGroupTransform.InverseTransformPoint(realPosition) - guiCenter;
            }
			
            // The target is clamped to the travel radius, then eased toward. With Sensitivity 30
            // at 60 fps the interpolation factor is 0.5 per frame, and at 1 or more the knob snaps
            // to the target.
            Vector3 newGuiPosition = (Vector3)guiCenter + Vector3.ClampMagnitude(guiTouchPos, guiTchOffset.magnitude);
            FgUISpriteTransform.localPosition = Vector3.Slerp(FgUISpriteTransform.localPosition, newGuiPosition, Time.deltaTime * Sensitivity);

            if (state != UIJoystickState.moved)
            {
            	state = UIJoystickState.moved;
            }
		}
		
        // Divides by the clamp radius: a straight drag of 141.4 to the right gives x = 1, and a
        // full diagonal gives about (0.71, 0.71).
        position.x = (FgUISpriteTransform.localPosition.x - guiCenter.x) / guiTchOffset.magnitude;
        position.y = (FgUISpriteTransform.localPosition.y - guiCenter.y) / guiTchOffset.magnitude;
	}

	private void LateUpdate()
	{
		// Only transitions act. The new state is recorded even while highlighted, so that
		// transition is consumed rather than replayed. ReturnJoystickToDefaultColor later resets
		// lastUIJoystickState to moved.
		if (state != lastUIJoystickState)
		{
			lastUIJoystickState = state;
			if (!highLightColor)
			{
				switch (state)
				{
					case UIJoystickState.undefined:
						DeactivateJoystick();
						return;
					case UIJoystickState.moved:
						ActivateJoystick();
						return;
				}
			}
			
		}
	}

	/// <summary>
	/// Stops the idle coroutine and fades the alpha group to 0.3 over 0.2 s. The fade starts from
	/// the current alpha, so an interrupted fade does not jump.
	/// </summary>
	public void ActivateJoystick()
	{
		HideCoroutineShowDynamicJoystick();
		UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(alphaGroupObject, 0.2f);
        multiAlphaTween.delay = 0f;
        multiAlphaTween.from = multiAlphaTween.alpha;       
        multiAlphaTween.to = 0.3f;
        multiAlphaTween.style = UITweener.Style.Once;
        multiAlphaTween.method = UITweener.Method.EaseIn;
	}

	public void DeactivateJoystick()
	{
	    UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(alphaGroupObject, 0.2f);
        multiAlphaTween.delay = 0f;
        multiAlphaTween.from = multiAlphaTween.alpha;       
        // Dynamic and not in the tutorial: 0 if hideJoystickWhenDynamic is set, else 0.3.
        // Otherwise the joystick fades to fully visible at 1.
        multiAlphaTween.to = isDynamicGuiCenter && !isTutorial ? (hideJoystickWhenDynamic ? 0 : 0.3f) : 1;
        multiAlphaTween.style = UITweener.Style.Once;
        multiAlphaTween.method = UITweener.Method.EaseIn;
        ResetCoroutineShowDynamicJoystick();
	}

    /// <summary>
    /// Loops until stopped. Every 7 s it snaps the group back to its default place and fades it in
    /// over 1 s, then a one-shot callback fades it out over 1 s.
    /// </summary>
    private IEnumerator ShowDynamicJoystickCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(7f);
            if (contentGroupTransform.localPosition != defaultLocalPosition)
            {
                contentGroupTransform.localPosition = defaultLocalPosition;
            }
            UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(alphaGroupObject, 1f);
            multiAlphaTween.delay = 0f;
            multiAlphaTween.from = multiAlphaTween.alpha;
            multiAlphaTween.to = 1;
            multiAlphaTween.style = UITweener.Style.Once;
            multiAlphaTween.method = UITweener.Method.EaseIn;

            EventDelegate onFinishedEventDelegate = new EventDelegate(() =>
            {
                multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(alphaGroupObject, 1f);
                multiAlphaTween.delay = 0f;
                multiAlphaTween.from = multiAlphaTween.alpha;
                multiAlphaTween.to = 0f;
                multiAlphaTween.style = UITweener.Style.Once;
                multiAlphaTween.method = UITweener.Method.EaseIn;
            });
            onFinishedEventDelegate.oneShot = true;
            multiAlphaTween.SetOnFinished(onFinishedEventDelegate);

        }
    }

    /// <summary>
    /// Restarts the idle timer only in dynamic mode and when not highlighted. Stopping the old one
    /// first keeps a single instance running.
    /// </summary>
    public void ResetCoroutineShowDynamicJoystick()
    {
        if (isDynamicGuiCenter && !highLightColor)
        {
            HideCoroutineShowDynamicJoystick();
            showDynamicJoystickCoroutine = StartCoroutine(ShowDynamicJoystickCoroutine());
        }
    }

    public void HideCoroutineShowDynamicJoystick()
    {
        if (showDynamicJoystickCoroutine != null)
        {
            StopCoroutine(showDynamicJoystickCoroutine);
        }
    }
	
	/// <summary>
	/// Moves the knob back to rest, sets Position to zero and releases the claimed finger from the
	/// shared list; removing -1 changes nothing.
	/// </summary>
	private void ResetJoystick()
	{
	    state = UIJoystickState.undefined;
	    if (FgUISpriteTransform != null)
        {
            FgUISpriteTransform.localPosition = (Vector3)fgUISpriteDefaultPosition;
        }
	    position = Vector2.zero;
        
        lockedFingers.Remove(lastFingerId);
		lastFingerId = -1;
	}

	/// <summary>
	/// Setting highLightColor blocks LateUpdate's fades and coroutine restarts until
	/// ReturnJoystickToDefaultColor runs. The outer parts, outer elements and inner sprite tween
	/// both color and alpha; the knob and alpha group tween alpha only.
	/// </summary>
	public void SetColorHighLightColor(Color color)
	{
		HideCoroutineShowDynamicJoystick();
		highLightColor = true;
		UIMultiColorTween multiColorTween = UIMultiColorTween.Begin(outerPartsParent.gameObject, 0.1f, color);
		UIMultiAlphaTween multiAlphaTween = UIMultiAlphaTween.Begin(outerPartsParent.gameObject, 0.1f, color.a);

		UIMultiColorTween multiColorTween2 = UIMultiColorTween.Begin(outerElementsParent.gameObject, 0.1f, color);
		UIMultiAlphaTween multiAlphaTween2 = UIMultiAlphaTween.Begin(outerElementsParent.gameObject, 0.1f, color.a);

		UIMultiColorTween multiColorTween3 = UIMultiColorTween.Begin(innerElementSprite.gameObject, 0.1f, color);
		UIMultiAlphaTween multiAlphaTween3 = UIMultiAlphaTween.Begin(innerElementSprite.gameObject, 0.1f, color.a);

		UIMultiAlphaTween multiAlphaTween4 = UIMultiAlphaTween.Begin(fgUISprite.gameObject, 0.1f, color.a);
		
		UIMultiAlphaTween multiAlphaTween5 = UIMultiAlphaTween.Begin(alphaGroupObject, 0.1f, color.a);
	}
	
	public void ReturnJoystickToDefaultColor(float duration = 0.1f)
	{	
		highLightColor = false;
		// The change is instant when the joystick was last idle, so no fade plays.
		duration = lastUIJoystickState == UIJoystickState.undefined ? 0 : duration;
 
		UIMultiColorTween multiColorTween = UIMultiColorTween.Begin(outerPartsParent.gameObject, duration, normalJoystickColor);
		// Dynamic mode uses 0.3. Otherwise every part takes the inner color's alpha, not
		// normalJoystickColor's.
		UIMultiAlphaTween multiAlphaTween = UIMultiAlphaTween.Begin(outerPartsParent.gameObject, duration, isDynamicGuiCenter ? 0.3f : normalInnerPartColor.a);

		UIMultiColorTween multiColorTween2 = UIMultiColorTween.Begin(outerElementsParent.gameObject, duration, normalJoystickColor);
		UIMultiAlphaTween multiAlphaTween2 = UIMultiAlphaTween.Begin(outerElementsParent.gameObject, duration, isDynamicGuiCenter ? 0.3f : normalInnerPartColor.a);

		UIMultiColorTween multiColorTween3 = UIMultiColorTween.Begin(innerElementSprite.gameObject, duration, normalInnerPartColor);
		UIMultiAlphaTween multiAlphaTween3 = UIMultiAlphaTween.Begin(innerElementSprite.gameObject, duration, isDynamicGuiCenter ? 0.3f : normalInnerPartColor.a);

		UIMultiAlphaTween multiAlphaTween4 = UIMultiAlphaTween.Begin(fgUISprite.gameObject, duration, isDynamicGuiCenter ? 0.3f : normalInnerPartColor.a);
		UIMultiAlphaTween multiAlphaTween5 = UIMultiAlphaTween.Begin(alphaGroupObject,  duration, isDynamicGuiCenter ? 0.3f : normalInnerPartColor.a);
		
		// Marking the state as moved makes a following undefined state a transition, so LateUpdate
		// deactivates the joystick.
		lastUIJoystickState = UIJoystickState.moved;
	}
	
	private void Disable()
	{
		gameObject.SetActive(false);
	}
	
	private void OnDisable()
	{	
		ResetJoystick();
		if (onActiveStateChanged != null)
		{
			onActiveStateChanged(false);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawWireCube(transform.TransformPoint(relativeJoystickBounds.center), transform.TransformVector(relativeJoystickBounds.size));
        
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiCenter), 0.1f);
				
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiCenter + guiTchOffset), 0.05f);
		
		Gizmos.color = Color.gray;
		Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiTouchPos), 0.05f);
	}

	/// <summary>
	/// Press callback. True drops any claimed finger so that Update reclaims whichever finger is
	/// now in the tap field; false resets the joystick.
	/// </summary>
	private void OnPress(bool p)
	{
		isPressed = p;
		if (isPressed)
		{
			lockedFingers.Remove(lastFingerId);
			lastFingerId = -1;
			return;
		}

		ResetJoystick();
		if (state != UIJoystickState.undefined)
        {
        	state = UIJoystickState.undefined;
        }
	}
}
