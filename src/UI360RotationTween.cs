/*
 * Tweens local Euler angles linearly from from to to, then snaps each axis down to a multiple of
 * its delta step, which makes the rotation move in steps.
 */
using UnityEngine;

public class UI360RotationTween : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 delta;

	private Transform mTrans;
	
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	
	/// <summary>
	/// Tween's current value.
	/// </summary>
	
	public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		// The angles are read back after assignment, so the normalized values Unity returns are
		// snapped rather than the raw interpolation.
		cachedTransform.localEulerAngles = from * (1f - factor) + to * factor;
		
		float xRotation = cachedTransform.localEulerAngles.x;
		float yRotation = cachedTransform.localEulerAngles.y;
		float zRotation = cachedTransform.localEulerAngles.z;

		// A zero delta leaves that axis continuous. With delta.y at 45, an angle of 100 becomes
		// 100 - 10 = 90.
		if(delta.x !=0)
			xRotation = xRotation - xRotation%delta.x;
		if(delta.y !=0)
			yRotation = yRotation - yRotation%delta.y;
		if(delta.z !=0)
			zRotation = zRotation - zRotation%delta.z;
		
		cachedTransform.localEulerAngles = new Vector3(xRotation, yRotation ,zRotation);
	}
}
