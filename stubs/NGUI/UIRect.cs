// Replaces NGUI: UIRect, the base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	GameObject mGo;
	Transform mTrans;

	public GameObject cachedGameObject
	{
		get
		{
			if (ReferenceEquals(mGo, null))
			{
				mGo = gameObject;
			}
			return mGo;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (ReferenceEquals(mTrans, null))
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public abstract float alpha { get; set; }

	/// <summary>
	/// Places the rectangle by its anchors. The replacement keeps no anchor targets, so the
	/// rectangle stays as it is.
	/// </summary>
	public virtual void UpdateAnchors()
	{
	}
}
