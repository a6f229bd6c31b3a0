/*
 * Drives a gift box widget through two animations built from NGUI tweeners: a looping idle hop and
 * a one-shot explosion that reveals a reward. Each stage starts the next stage from its finished
 * callback, and the EventDelegate fields hold those callbacks so each can be detached when its
 * stage ends. ShowIdleAnimation, and ShowReward when it explodes, call TurnOffAnimation first,
 * which stops every tween and restores the box, the shadow and the reward's visibility so that new
 * tweens start from the rest pose. The two flags let callers poll whether a sequence is running.
 */
using Extensions;
using UnityEngine;

public class UIGiftBox : CachedMonoBehaviour
{
	public Transform boxTransform;
	public UIWidget boxShadowWidget;
	public Transform rewardTransform;
	public UILabel rewardLabel;
	public UISprite rewardSprite;
	public ParticleSystem rewardParticleSystem;
	public UISprite whiteScreenSprite;

	/// <summary>
	/// Set by the entry points and cleared by TurnOffAnimation. The idle flag is cleared nowhere
	/// else, because the idle loop never ends by itself; the reward flag also drops once the white
	/// flash has faded.
	/// </summary>
	private bool isIdleAnimationPlaying = false;
	private bool isRewardAnimationPlaying = false;

	/// <summary>
	/// Tweens of the idle hop: box scale, shadow scale (which mirrors the box) and box height. They
	/// are kept in fields so the callbacks can reverse them and TurnOffAnimation can stop them.
	/// </summary>
	private TweenScale tsRewardIdle1;
	private TweenScale tsRewardIdle2;
	private TweenPosition tpRewardIdle1;

	/// <summary>
	/// Each attached callback is kept so the same instance can be passed to RemoveOnFinished when
	/// its stage ends.
	/// </summary>
	private EventDelegate OnTpRewardIdle1Finished1EventDelegate;
	private EventDelegate OnTpRewardIdle1Finished2EventDelegate;
	private EventDelegate onTsRewardIdle1Finished1EventDelegate;
	private EventDelegate onTsRewardIdle1Finished2EventDelegate;
	private EventDelegate onTsRewardIdle1Finished3EventDelegate;

	/// <summary>
	/// Tweens of the explosion: box scale, shadow scale and the white screen's alpha.
	/// </summary>
	private TweenScale tsRewardExplosion1;
	private TweenScale tsRewardExplosion2;
	private TweenAlpha taRewardExplosion1;

	private EventDelegate onTsRewardExplosion1Finished1EventDelegate;
	private EventDelegate onTsRewardExplosion1Finished2EventDelegate;
	private EventDelegate onTaRewardExplosion1Finished1EventDelegate;

	public void ShowIdleAnimation()
	{
		// Resetting first matters because the tweens below take their start from the current scale
		// and position. Without it, a half-played hop or explosion would become the new rest pose.
		TurnOffAnimation();

		// The label is cleared so no earlier reward amount shows while the box idles.
		rewardLabel.InitializeLabelWithTextSafely(string.Empty);

		isIdleAnimationPlaying = true;

		ShowRewardIdleAnimation();
	}

	public bool IsIdleAnimationPlaying { get { return isIdleAnimationPlaying; } }

	public void ShowReward( RewardItem reward, bool showExploision = true )
	{
		// A null reward leaves the label and sprite as they were, and the explosion can still run.
		if ( reward != null )
		{
			// For a count of 25 the label reads "+25".
			rewardLabel.InitializeLabelWithTextSafely( string.Format( "+{0}", reward.rewardEntityCount ) );
			rewardSprite.spriteName = ResourcesStrings.GetMoneyIconPrefabPath( (EMoneyType)reward.rewardEntityType );
		}

		// With showExploision false only the label and sprite change; running animations and both
		// flags are left alone.
		if ( showExploision )
		{
			TurnOffAnimation();

			isRewardAnimationPlaying = true;
			
			ShowRewardExplosionAnimation();
		}
	}

	public bool IsRewardAnimationPlaying { get { return isRewardAnimationPlaying; } }

	/// <summary>
	/// One pass of the idle hop. After a 2 s pause the box squashes to x 0.9, y 1.1 over 0.2 s
	/// while it rises 50 units over 0.4 s, and the shadow copies the squash. The squash ends at 2.2
	/// s and is reversed. The rise ends at 2.4 s and is reversed, so the box lands at 2.8 s. A 0.1
	/// s flatten to x 1.1, y 0.9 and its reverse then follow, and OnTsRewardIdle11Finished3 calls
	/// this method again.
	/// </summary>
	private void ShowRewardIdleAnimation()
	{
		tsRewardIdle1 = UITweener.Begin<TweenScale>( boxTransform.gameObject, 0.2f );
		tsRewardIdle1.delay = 2f;
		tsRewardIdle1.from = tsRewardIdle1.value;
		tsRewardIdle1.to = Vector3.up * 1.1f + Vector3.right * 0.9f;
		tsRewardIdle1.style = UITweener.Style.Once;
		tsRewardIdle1.method = UITweener.Method.EaseIn;
		onTsRewardIdle1Finished1EventDelegate = new EventDelegate( OnTsRewardIdle1Finished1 );
		tsRewardIdle1.SetOnFinished( onTsRewardIdle1Finished1EventDelegate );

		// The shadow takes its duration, delay, target, style and easing from the box tween so the
		// two squash in step. It has no callback of its own, because the box tween drives the next
		// stage.
		tsRewardIdle2 = UITweener.Begin<TweenScale>( boxShadowWidget.gameObject, tsRewardIdle1.duration );
		tsRewardIdle2.delay = tsRewardIdle1.delay;
		tsRewardIdle2.from = tsRewardIdle2.value;
		tsRewardIdle2.to = tsRewardIdle1.to;
		tsRewardIdle2.style = tsRewardIdle1.style;
		tsRewardIdle2.method = tsRewardIdle1.method;

		tpRewardIdle1 = UITweener.Begin<TweenPosition>( boxTransform.gameObject, 0.4f );
		tpRewardIdle1.delay = 2f;
		tpRewardIdle1.from = tpRewardIdle1.value;
		// Example: starting at y 0, the box rises to y 50.
		tpRewardIdle1.to = tpRewardIdle1.from + Vector3.up * 50f;
		tpRewardIdle1.style = UITweener.Style.Once;
		tpRewardIdle1.method = UITweener.Method.EaseOut;
		OnTpRewardIdle1Finished1EventDelegate = new EventDelegate( OnTpRewardIdle1Finished1 );
		tpRewardIdle1.SetOnFinished( OnTpRewardIdle1Finished1EventDelegate );
	}

	private void OnTpRewardIdle1Finished1()
	{
		// The delay is cleared so the fall starts without another 2 s pause.
		tpRewardIdle1.delay = 0f;
		OnTpRewardIdle1Finished2EventDelegate = new EventDelegate( OnTpRewardIdle1Finished2 );
		// The rise callback is swapped for the landing callback, so the end of this reverse runs
		// only the landing stage.
		tpRewardIdle1.RemoveOnFinished( OnTpRewardIdle1Finished1EventDelegate );
		tpRewardIdle1.SetOnFinished( OnTpRewardIdle1Finished2EventDelegate );
		tpRewardIdle1.PlayReverse();
	}

	private void OnTpRewardIdle1Finished2()
	{
		tpRewardIdle1.RemoveOnFinished( OnTpRewardIdle1Finished2EventDelegate );

		// The landing flatten reuses tsRewardIdle1 with a new callback, so its end leads to
		// OnTsRewardIdle1Finished2 rather than back to the first squash's reverse.
		tsRewardIdle1 = UITweener.Begin<TweenScale>( boxTransform.gameObject, 0.1f );
		tsRewardIdle1.delay = 0f;
		tsRewardIdle1.from = tsRewardIdle1.value;
		tsRewardIdle1.to = Vector3.up * 0.9f + Vector3.right * 1.1f;
		tsRewardIdle1.style = UITweener.Style.Once;
		tsRewardIdle1.method = UITweener.Method.EaseOut;
		onTsRewardIdle1Finished2EventDelegate = new EventDelegate( OnTsRewardIdle1Finished2 );
		tsRewardIdle1.SetOnFinished( onTsRewardIdle1Finished2EventDelegate );

		tsRewardIdle2 = UITweener.Begin<TweenScale>( boxShadowWidget.gameObject, tsRewardIdle1.duration );
		tsRewardIdle2.delay = tsRewardIdle1.delay;
		tsRewardIdle2.from = tsRewardIdle2.value;
		tsRewardIdle2.to = tsRewardIdle1.to;
		tsRewardIdle2.style = tsRewardIdle1.style;
		tsRewardIdle2.method = tsRewardIdle1.method;
	}

	private void OnTsRewardIdle1Finished1()
	{
		// Unsquashes the box and shadow. The first-stage callback is detached so the end of this
		// reverse does not trigger another reverse.
		tsRewardIdle1.delay = 0f;
		tsRewardIdle1.RemoveOnFinished( onTsRewardIdle1Finished1EventDelegate );
		tsRewardIdle1.PlayReverse();

		tsRewardIdle2.delay = tsRewardIdle1.delay;
		tsRewardIdle2.PlayReverse();
	}

	private void OnTsRewardIdle1Finished2()
	{
		tsRewardIdle1.RemoveOnFinished( onTsRewardIdle1Finished2EventDelegate );

		// Plays the flatten back to the normal shape; when it ends, OnTsRewardIdle11Finished3
		// restarts the loop.
		tsRewardIdle1.delay = 0f;
		onTsRewardIdle1Finished3EventDelegate = new EventDelegate( OnTsRewardIdle11Finished3 );
		tsRewardIdle1.SetOnFinished( onTsRewardIdle1Finished3EventDelegate );
		tsRewardIdle1.PlayReverse();

		tsRewardIdle2.delay = tsRewardIdle1.delay;
		tsRewardIdle2.PlayReverse();
	}

	private void OnTsRewardIdle11Finished3()
	{
		// Starting the next pass here keeps the hop looping until TurnOffAnimation disables the
		// tweens.
		tsRewardIdle1.RemoveOnFinished( onTsRewardIdle1Finished3EventDelegate );

		ShowRewardIdleAnimation();
	}

	/// <summary>
	/// First explosion stage: over 1 s, linearly, the box grows to 1.5 and the shadow to 2.1, each
	/// from its current scale.
	/// </summary>
	private void ShowRewardExplosionAnimation()
	{
		tsRewardExplosion1 = UITweener.Begin<TweenScale>( boxTransform.gameObject, 1f );
		tsRewardExplosion1.delay = 0f;
		tsRewardExplosion1.from = tsRewardExplosion1.value;
		tsRewardExplosion1.to = Vector3.one * 1.5f;
		tsRewardExplosion1.style = UITweener.Style.Once;
		tsRewardExplosion1.method = UITweener.Method.Linear;
		onTsRewardExplosion1Finished1EventDelegate = new EventDelegate( OnTsRewardExplosion1Finished1 );
		tsRewardExplosion1.SetOnFinished( onTsRewardExplosion1Finished1EventDelegate );

		tsRewardExplosion2 = UITweener.Begin<TweenScale>( boxShadowWidget.gameObject, tsRewardExplosion1.duration );
		tsRewardExplosion2.delay = tsRewardExplosion1.delay;
		tsRewardExplosion2.from = tsRewardExplosion2.value;
		tsRewardExplosion2.to = Vector3.one * 2.1f;
		tsRewardExplosion2.style = tsRewardExplosion1.style;
		tsRewardExplosion2.method = tsRewardExplosion1.method;
	}

	private void OnTsRewardExplosion1Finished1()
	{
		tsRewardExplosion1.RemoveOnFinished( onTsRewardExplosion1Finished1EventDelegate );

		// Second stage: in 0.1 s the box bursts from 1.5 to 10, with EaseIn so the growth speeds
		// up toward the end.
		tsRewardExplosion1 = UITweener.Begin<TweenScale>( boxTransform.gameObject, 0.1f );
		tsRewardExplosion1.delay = 0f;
		tsRewardExplosion1.from = tsRewardExplosion1.value;
		tsRewardExplosion1.to = Vector3.one * 10f;
		tsRewardExplosion1.style = UITweener.Style.Once;
		tsRewardExplosion1.method = UITweener.Method.EaseIn;
		onTsRewardExplosion1Finished2EventDelegate = new EventDelegate( OnTsRewardExplosion1Finished2 );
		tsRewardExplosion1.SetOnFinished( onTsRewardExplosion1Finished2EventDelegate );
	}

	private void OnTsRewardExplosion1Finished2()
	{
		tsRewardExplosion1.RemoveOnFinished( onTsRewardExplosion1Finished2EventDelegate );

		// At the burst, the box and shadow are hidden and the reward is shown in their place.
		NGUITools.SetActive( boxTransform.gameObject, false );
		NGUITools.SetActive( boxShadowWidget.gameObject, false );
		NGUITools.SetActive( rewardTransform.gameObject, true );

		taRewardExplosion1 = UITweener.Begin<TweenAlpha>( whiteScreenSprite.gameObject, 0.5f );
		taRewardExplosion1.delay = 0f;
		taRewardExplosion1.from = 1f;
		taRewardExplosion1.to = 0f;
		taRewardExplosion1.style = UITweener.Style.Once;
		taRewardExplosion1.method = UITweener.Method.EaseIn;
		onTaRewardExplosion1Finished1EventDelegate = new EventDelegate( OnTaRewardExplosion1Finished1 );
		taRewardExplosion1.SetOnFinished( onTaRewardExplosion1Finished1EventDelegate );
		// Sampling at 0 applies alpha 1 on this frame, so the white flash covers the swap before
		// the 0.5 s fade begins.
		taRewardExplosion1.Sample( 0f, false );

		// The shadow is also made transparent. TurnOffAnimation restores it to 1 once this alpha
		// tween exists.
		boxShadowWidget.alpha = 0f;

		AudioManager.PlaySfx2dClip( ResourcesStrings.sfx_freeRewardBoxBreak, 0f, -1f );
	}

	private void OnTaRewardExplosion1Finished1()
	{
		taRewardExplosion1.RemoveOnFinished( onTaRewardExplosion1Finished1EventDelegate );

		// The reward sequence counts as finished only once the flash has faded.
		isRewardAnimationPlaying = false;
	}

	/// <summary>
	/// Stops every tween and resets the box and shadow to scale 1, the box to its resting height
	/// and the shadow to alpha 1, with the box and shadow active and the reward hidden. Null checks cover tweens that have
	/// not been created yet.
	/// </summary>
	private void TurnOffAnimation()
	{
		isIdleAnimationPlaying = false;
		isRewardAnimationPlaying = false;

		NGUITools.SetActive( boxTransform.gameObject, true );
		NGUITools.SetActive( boxShadowWidget.gameObject, true );
		NGUITools.SetActive( rewardTransform.gameObject, false );

		if ( tsRewardIdle1 != null )
		{
			tsRewardIdle1.enabled = false;
			boxTransform.localScale = Vector3.one;
		}

		if ( tsRewardIdle2 != null )
		{
			tsRewardIdle2.enabled = false;
			boxShadowWidget.transform.localScale = Vector3.one;
		}

		if ( tpRewardIdle1 != null )
		{
			// The hop's start is the lower of from and to, since to is from plus 50 up. For from y
			// 0 and to y 50, the box returns to y 0.
			Vector3 position = tpRewardIdle1.from.y < tpRewardIdle1.to.y ? tpRewardIdle1.from : tpRewardIdle1.to;
			tpRewardIdle1.enabled = false;
			boxTransform.localPosition = position;
		}

		if ( tsRewardExplosion1 != null )
		{
			tsRewardExplosion1.enabled = false;
			boxTransform.localScale = Vector3.one;
		}

		if ( tsRewardExplosion2 != null )
		{
			tsRewardExplosion2.enabled = false;
			boxShadowWidget.transform.localScale = Vector3.one;
		}

		// Shadow alpha is restored only after an explosion has run at least once, which is the
		// only path that sets it to 0.
		if ( taRewardExplosion1 != null )
		{
			taRewardExplosion1.enabled = false;
			boxShadowWidget.alpha = 1f;
		}
	}
}
