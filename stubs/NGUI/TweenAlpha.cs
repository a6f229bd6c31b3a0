// Replaces NGUI: TweenAlpha, which tweens the alpha of the object's widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	/// <summary>
	/// The widget or panel on the object (or, failing that, the first one below it).
	/// </summary>
	public UIRect cachedRect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null)
				{
					mRect = GetComponentInChildren<UIRect>();
				}
			}
			return mRect;
		}
	}

	/// <summary>
	/// The current alpha (1 when there is no widget).
	/// </summary>
	public float value
	{
		get { return cachedRect != null ? cachedRect.alpha : 1f; }
		set
		{
			if (cachedRect != null)
			{
				cachedRect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
