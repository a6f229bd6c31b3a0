// Replaces NGUI: UITweener, the base of the tweens: a factor run over the engine's time with a curve, then onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	#region Fields

	public Method method = Method.Linear;

	public Style style = Style.Once;

	/// <summary>
	/// Maps the eased factor (0..1) to the value handed to OnUpdate.
	/// </summary>
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

	/// <summary>
	/// Runs on unscaled time.
	/// </summary>
	public bool ignoreTimeScale = true;

	/// <summary>
	/// Seconds to wait after (re)starting before moving.
	/// </summary>
	public float delay = 0f;

	/// <summary>
	/// Seconds from one end to the other.
	/// </summary>
	public float duration = 1f;

	/// <summary>
	/// Run when a Once tween reaches its end; one-shot delegates are removed after they ran.
	/// </summary>
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] bool mStarted = false;
	[NonSerialized] float mStartTime = 0f;
	[NonSerialized] float mDuration = 0f;
	[NonSerialized] float mAmountPerDelta = 1000f;
	[NonSerialized] float mFactor = 0f;
	[NonSerialized] List<EventDelegate> mTemp = null;

	#endregion

	#region Properties

	/// <summary>
	/// Factor change per second: 1 / duration, negative while playing in reverse.
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (duration == 0f)
			{
				return mAmountPerDelta < 0f ? -1000f : 1000f;
			}
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	#endregion

	#region Running

	/// <summary>
	/// One step per frame: wait out the delay, move the factor, wrap it (Loop, PingPong) or stop
	/// at the end (Once) and run onFinished.
	/// </summary>
	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime)
		{
			return;
		}
		// Time from before the start does not move the tween.
		float step = Mathf.Min(delta, time - mStartTime);
		mFactor += amountPerDelta * step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
			else if (mFactor < 0f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		bool reachedEnd = duration == 0f || (amountPerDelta > 0f ? mFactor >= 1f : mFactor <= 0f);
		if (style == Style.Once && reachedEnd)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Runs onFinished. The list is swapped out while it runs, so delegates set
	/// during the run go to the fresh list; the ones that stay (not one-shot, not removed) are put
	/// back after it.
	/// </summary>
	void Finish()
	{
		if (onFinished != null)
		{
			mTemp = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(mTemp);
			foreach (EventDelegate ed in mTemp)
			{
				if (ed != null && !ed.oneShot)
				{
					EventDelegate.Add(onFinished, ed, ed.oneShot);
				}
			}
			mTemp = null;
		}
	}

	/// <summary>
	/// Applies the tween at the factor: eased by the method, mapped by the curve, then OnUpdate.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				val = Bounce(val);
				break;
			case Method.BounceOut:
				val = 1f - Bounce(1f - val);
				break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	/// <summary>
	/// A ball dropped to 1 that bounces three times with shrinking hops.
	/// </summary>
	static float Bounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f)
		{
			return k * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	/// <summary>
	/// Sets the tweened value for the factor.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	#endregion

	#region Playing

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Plays toward the end (forward) or the start (reverse) from where the tween is; a stopped
	/// tween starts again and waits its delay.
	/// </summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
		{
			mAmountPerDelta = -mAmountPerDelta;
		}
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
	}

	/// <summary>
	/// Back to the start of the current direction (0 forward, 1 reverse), the delay to wait again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	#endregion

	#region Finished callbacks

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// <summary>
	/// Removes the delegate, also from the list that is running (when called from a callback).
	/// </summary>
	public void RemoveOnFinished(EventDelegate del)
	{
		if (onFinished != null)
		{
			onFinished.Remove(del);
		}
		if (mTemp != null)
		{
			mTemp.Remove(del);
		}
	}

	#endregion

	#region Begin

	/// <summary>
	/// The object's tween of type T (added when missing), set to run from the start over the
	/// duration after the delay: forward, Once, linear curve, enabled, onFinished cleared (also
	/// while it runs). Method and values are kept.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
			if (comp == null)
			{
				Debug.LogError("Unable to add " + typeof(T) + " to " + go.name);
				return null;
			}
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.mDuration = duration;
		comp.delay = delay;
		comp.mAmountPerDelta = duration > 0f ? Mathf.Abs(1f / duration) : 1000f;
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.onFinished.Clear();
		if (comp.mTemp != null)
		{
			comp.mTemp.Clear();
		}
		comp.enabled = true;
		return comp;
	}

	#endregion
}
