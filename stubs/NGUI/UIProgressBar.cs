// Replaces NGUI: UIProgressBar, a value 0..1 shown by a foreground widget, with an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>
	/// The bar whose onChange list is running, null otherwise.
	/// </summary>
	public static UIProgressBar current;

	#region Fields

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	/// <summary>
	/// With more than one step the value snaps to steps (3 steps: 0, 0.5, 1).
	/// </summary>
	public int numberOfSteps = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	#endregion

	#region Properties

	public Transform cachedTransform
	{
		get { return transform; }
	}

	/// <summary>
	/// The widget that shows the value (a filled sprite takes it as its fill amount).
	/// </summary>
	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set
		{
			mFG = value;
			ForceUpdate();
		}
	}

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return mValue;
		}
		set { Set(value, true); }
	}

	#endregion

	#region Setting

	public void Start()
	{
		ForceUpdate();
	}

	/// <summary>
	/// Sets the value (clamped to 0..1); with notify, onChange runs when the shown value changed.
	/// </summary>
	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val)
		{
			return;
		}
		float before = value;
		mValue = val;
		if (notify && before != value)
		{
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
		ForceUpdate();
	}

	/// <summary>
	/// Shows the value on the foreground: a Filled sprite's fill amount.
	/// </summary>
	public virtual void ForceUpdate()
	{
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillAmount = value;
		}
	}

	#endregion
}
