// Replaces NGUI: UIPanel, the group of widgets with a depth, an alpha and a clip region.
using UnityEngine;

public class UIPanel : UIRect
{
	#region Serialized state

	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	#endregion

	#region Properties

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// The clip region: centre x, y and size x, y in the panel's space.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	#endregion

	#region View size

	public Vector2 GetViewSize()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null)
		{
			return new Vector2(root.ActiveWidth, root.activeHeight);
		}
		return new Vector2(Screen.width, Screen.height);
	}

	#endregion

	#region Refreshing

	/// <summary>
	/// Rebuilds what the panel draws. Nothing is drawn here, so there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}

	/// <summary>
	/// Marks what the panel draws for a rebuild. Nothing is drawn here.
	/// </summary>
	public void SetDirty()
	{
	}

	#endregion
}
