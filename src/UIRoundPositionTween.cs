/*
 * Moves the object around a circle of radius about center, interpolating the angle in degrees from
 * from to to. The point is placed in relativeTo's space, or in world space when relativeTo is
 * null.
 */
using UnityEngine;

public class UIRoundPositionTween : UITweener
{
	public Transform relativeTo;
	public Vector3 center = Vector3.zero;
	public float radius;
	public float from;
	public float to = 360.0f;
	
	private Transform mTrans;
	
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		float phase = Mathf.Deg2Rad*(from * (1f - factor) + to * factor);

		Vector2 target_position = new Vector2(center.x + radius*Mathf.Cos(phase), center.y + radius*Mathf.Sin(phase));

		// If relativeTo points at this object, it is redirected to the parent, because this
		// object's own transform moves during the tween.
		if(relativeTo == cachedTransform)
			relativeTo = cachedTransform.parent;

		if(relativeTo != null)
			target_position = (Vector2)relativeTo.TransformPoint(target_position);

		// Only x and y follow the circle; the world z is kept.
		cachedTransform.position = new Vector3(target_position.x, target_position.y, cachedTransform.position.z);
	}
}
