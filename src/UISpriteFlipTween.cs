/*
 * Tween that switches a UISprite's flip mode at the halfway point instead of blending it, using a
 * lazily cached sprite reference.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteFlipTween : UITweener
{
	public UIBasicSprite.Flip from;

	public UIBasicSprite.Flip to;

	private UISprite mSprite;

	public UISprite cashedSprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			return mSprite;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Up to and including a factor of 0.5 the sprite shows from, and above it to.
		cashedSprite.flip = ((factor > 0.5f) ? to : from);
	}
}
