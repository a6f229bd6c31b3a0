/*
 * Tweens a number linearly from from to to and shows only its fractional part on the UIProgressBar
 * on the same object, so the bar fills once for each whole unit passed.
 */
using UnityEngine;

[RequireComponent(typeof(UIProgressBar))]
public class UIProgressBarValueTween : UITweener
{
	public float from;
	public float to;

	private UIProgressBar mProgressBar;
	
	public UIProgressBar cashedProgressBar { get { if (mProgressBar == null) mProgressBar = GetComponent<UIProgressBar>(); return mProgressBar; } }
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		float newValue = from * (1f - factor) + to * factor;
		
		float wholePartOfNewValue  = (float)System.Math.Truncate(newValue);
		float fractionalPartOfNewValue = newValue-wholePartOfNewValue;
		
		
		// A whole number above zero shows a full bar rather than an empty one. For example, 2.3
		// gives 0.3, 2.0 gives 1, and 0 gives 0.
		float value = (fractionalPartOfNewValue > 0f)? fractionalPartOfNewValue : (wholePartOfNewValue > 0f ? 1f : 0f);
			
		cashedProgressBar.Set(value, true);
	}
}
