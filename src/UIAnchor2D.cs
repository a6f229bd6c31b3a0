/*
 * A UIAnchor that can be limited to one axis. It runs the base anchor update, then restores the
 * previous coordinate on each disabled axis and always keeps the previous z.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor2D")]
public class UIAnchor2D : UIAnchor 
{
	public bool anchorX = true;
	
	public bool anchorY = true;
 
	public override void Update()
	{
		// Does nothing while mTrans is unset.
		if(mTrans == null)
			return;

		float tmp_x = mTrans.localPosition.x;
		float tmp_y = mTrans.localPosition.y;
		float tmp_z = mTrans.localPosition.z;

		base.Update ();

		Vector3 new_pos = mTrans.localPosition;

		if(new_pos.z != tmp_z || new_pos.x != tmp_x || new_pos.y != tmp_y)
		{
			new_pos = new Vector3(anchorX?new_pos.x:tmp_x, anchorY?new_pos.y:tmp_y, tmp_z);
			
			mTrans.localPosition = new_pos;
		}
	}
}
