/*
 * Linearly tweens the fillAmount of the UISprite on the same object between from and to. The
 * sprite is looked up once and then cached.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteFillTween : UITweener 
{
	public float from;
	public float to;

	private UISprite mFilledSprite;
	
	public UISprite cashedFilledSprite { get { if (mFilledSprite == null) mFilledSprite = GetComponent<UISprite>(); return mFilledSprite; } }
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		cashedFilledSprite.fillAmount = from * (1f - factor) + to * factor;
	}
}
