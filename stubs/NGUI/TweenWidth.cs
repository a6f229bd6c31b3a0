// Replaces NGUI: TweenWidth, which tweens the width of the object's widget.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	public UIWidget cachedWidget
	{
		get
		{
			if (mWidget == null)
			{
				mWidget = GetComponent<UIWidget>();
			}
			return mWidget;
		}
	}

	/// <summary>
	/// The current width (0 when there is no widget).
	/// </summary>
	public int value
	{
		get { return cachedWidget != null ? cachedWidget.width : 0; }
		set
		{
			if (cachedWidget != null)
			{
				cachedWidget.width = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
