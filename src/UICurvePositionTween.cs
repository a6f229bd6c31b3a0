/*
 * Moves the object's local position along a quadratic Bézier curve that starts at from, bends
 * toward through and ends at to.
 */
using UnityEngine;

public class UICurvePositionTween : UITweener
{
	public Vector3 from;
	public Vector3 through;
	public Vector3 to;
	
	private Transform mTrans;
	
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	
	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }

	protected override void OnUpdate (float factor, bool isFinished) 
	{
		// At factor 0.5 the point is 0.25·from + 0.5·through + 0.25·to, so the curve does not pass
		// exactly through the middle point.
		cachedTransform.localPosition = (Mathf.Pow((1f - factor),2.0f)*from + 2.0f*(1.0f - factor)*factor*through + Mathf.Pow(factor,2.0f)*to);
	}
}
