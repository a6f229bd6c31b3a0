// Replaces NGUI: TweenColor, which tweens the colour of the object's widget.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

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
	/// The current colour (white when there is no widget).
	/// </summary>
	public Color value
	{
		get { return cachedWidget != null ? cachedWidget.color : Color.white; }
		set
		{
			if (cachedWidget != null)
			{
				cachedWidget.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}
