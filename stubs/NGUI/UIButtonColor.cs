// Replaces NGUI: UIButtonColor, the button states (normal, hover, pressed, disabled) and the target widget's colour for each.
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	#region Fields

	/// <summary>
	/// The object whose widget takes the state colours (this object when not set).
	/// </summary>
	[NoPlaceholder]
	public GameObject tweenTarget;

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	[NonSerialized] protected Color mDefaultColor = Color.white;
	[NonSerialized] protected State mState = State.Normal;
	[NonSerialized] protected UIWidget mWidget;

	/// <summary>
	/// Set once OnInit has run (callers may run OnInit early themselves).
	/// </summary>
	[NonSerialized] public bool mInitDone = false;

	#endregion

	#region Properties

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>
	/// The target's colour in the normal state (taken from the target widget on init).
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone)
			{
				OnInit();
			}
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone)
			{
				OnInit();
			}
			mDefaultColor = value;
			if (mState == State.Normal)
			{
				UpdateColor();
			}
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	#endregion

	#region Life cycle

	protected virtual void Awake()
	{
		if (!mInitDone)
		{
			OnInit();
		}
	}

	/// <summary>
	/// Finds the target widget and takes its colour as the default colour.
	/// </summary>
	public virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null)
		{
			mDefaultColor = mWidget.color;
		}
	}

	protected virtual void OnEnable()
	{
		if (!mInitDone)
		{
			OnInit();
		}
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && mState != State.Normal && mState != State.Disabled)
		{
			SetState(State.Normal, true);
		}
	}

	#endregion

	#region Events

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}

	#endregion

	#region State

	/// <summary>
	/// Changes the state and gives the target widget the state's colour.
	/// </summary>
	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone)
		{
			OnInit();
		}
		if (mState != state)
		{
			mState = state;
			UpdateColor();
		}
	}

	protected void UpdateColor()
	{
		if (mWidget == null)
		{
			return;
		}
		switch (mState)
		{
			case State.Hover:
				mWidget.color = hover;
				break;
			case State.Pressed:
				mWidget.color = pressed;
				break;
			case State.Disabled:
				mWidget.color = disabledColor;
				break;
			default:
				mWidget.color = mDefaultColor;
				break;
		}
	}

	#endregion
}
