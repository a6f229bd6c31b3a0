// Replaces NGUI: TweenPosition, which tweens the object's local (or world) position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>
	/// Tween the world position instead of the local one.
	/// </summary>
	public bool worldSpace = false;

	Transform mTrans;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public Vector3 value
	{
		get { return worldSpace ? cachedTransform.position : cachedTransform.localPosition; }
		set
		{
			if (worldSpace)
			{
				cachedTransform.position = value;
			}
			else
			{
				cachedTransform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
