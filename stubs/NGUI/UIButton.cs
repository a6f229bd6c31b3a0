// Replaces NGUI: UIButton, a button that runs its onClick list when its object is clicked, with a sprite per state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>
	/// The button whose onClick list is running, null otherwise.
	/// </summary>
	public static UIButton current;

	#region Fields

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[NonSerialized] protected UISprite mSprite;
	[NonSerialized] protected string mNormalSprite;

	#endregion

	#region Properties

	/// <summary>
	/// Enabled and clickable: the component is enabled and the object's collider (when it has
	/// one) is enabled. Setting it switches the collider (or, with no collider, the component)
	/// and the state.
	/// </summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else
			{
				enabled = value;
			}
		}
	}

	/// <summary>
	/// The target sprite's name in the normal state.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (!mInitDone)
			{
				OnInit();
			}
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone)
			{
				OnInit();
			}
			mNormalSprite = value;
			if (mState == State.Normal)
			{
				SetSprite(value);
			}
		}
	}

	#endregion

	#region Life cycle

	public override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null)
		{
			mNormalSprite = mSprite.spriteName;
		}
	}

	#endregion

	#region Events

	/// <summary>
	/// Runs onClick (with current set to this button) while the button is enabled.
	/// </summary>
	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}

	#endregion

	#region State

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		switch (state)
		{
			case State.Hover:
				SetSprite(hoverSprite);
				break;
			case State.Pressed:
				SetSprite(pressedSprite);
				break;
			case State.Disabled:
				SetSprite(disabledSprite);
				break;
			default:
				SetSprite(mNormalSprite);
				break;
		}
	}

	/// <summary>
	/// Shows the sprite on the target; an empty name keeps the current one.
	/// </summary>
	protected void SetSprite(string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
		{
			mSprite.spriteName = sp;
		}
	}

	#endregion
}
