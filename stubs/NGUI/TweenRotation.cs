// Replaces NGUI: TweenRotation, which tweens the object's local rotation by Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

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

	public Quaternion value
	{
		get { return cachedTransform.localRotation; }
		set { cachedTransform.localRotation = value; }
	}

	/// <summary>
	/// Each angle moves on its own, so 0 to 360 makes a full turn.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
