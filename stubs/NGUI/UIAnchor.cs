// Replaces NGUI: UIAnchor, which keeps its object at a side of a container widget or of the screen.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	#region Fields

	/// <summary>
	/// The object whose widget gives the rectangle (the screen, in the UI root's units, when
	/// there is none).
	/// </summary>
	[NoPlaceholder]
	public GameObject container;

	public Side side = Side.Center;

	/// <summary>
	/// Anchoring happens once (the component then switches itself off) rather than every frame.
	/// </summary>
	public bool runOnlyOnce = true;

	/// <summary>
	/// Offset in parts of the rectangle's size.
	/// </summary>
	public Vector2 relativeOffset = Vector2.zero;

	/// <summary>
	/// Offset in pixels.
	/// </summary>
	public Vector2 pixelOffset = Vector2.zero;

	protected Transform mTrans;

	#endregion

	#region Life cycle

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	#endregion

	#region Anchoring

	/// <summary>
	/// Moves the object to the side of the rectangle, plus the offsets; z stays.
	/// </summary>
	public virtual void Update()
	{
		if (mTrans == null)
		{
			mTrans = transform;
		}

		Vector3[] corners = GetRectCorners();
		if (corners == null)
		{
			return;
		}
		Vector3 bl = corners[0];
		Vector3 tr = corners[2];
		Vector2 f = SideFactor(side);
		Vector3 size = tr - bl;
		Vector3 v = new Vector3(
			bl.x + size.x * (f.x + relativeOffset.x),
			bl.y + size.y * (f.y + relativeOffset.y),
			0f);
		if (mTrans.parent != null)
		{
			v = mTrans.parent.InverseTransformPoint(v);
		}
		v.x = Mathf.Round(v.x + pixelOffset.x);
		v.y = Mathf.Round(v.y + pixelOffset.y);
		v.z = mTrans.localPosition.z;

		if (mTrans.localPosition != v)
		{
			mTrans.localPosition = v;
		}

		if (runOnlyOnce && Application.isPlaying)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// World corners of the rectangle: the container's widget, or the UI root's screen area.
	/// Bottom-left first, top-right third.
	/// </summary>
	Vector3[] GetRectCorners()
	{
		if (container != null)
		{
			UIWidget widget = container.GetComponent<UIWidget>();
			if (widget != null)
			{
				return widget.worldCorners;
			}
			UIPanel panel = container.GetComponent<UIPanel>();
			if (panel != null)
			{
				return AreaCorners(panel.cachedTransform, panel.baseClipRegion);
			}
		}
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null)
		{
			return null;
		}
		return AreaCorners(root.transform, new Vector4(0f, 0f, root.ActiveWidth, root.activeHeight));
	}

	static Vector3[] AreaCorners(Transform t, Vector4 area)
	{
		float x0 = area.x - area.z * 0.5f;
		float y0 = area.y - area.w * 0.5f;
		float x1 = x0 + area.z;
		float y1 = y0 + area.w;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(x0, y0, 0f)),
			t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y0, 0f)),
		};
	}

	static Vector2 SideFactor(Side s)
	{
		switch (s)
		{
			case Side.BottomLeft: return new Vector2(0f, 0f);
			case Side.Left: return new Vector2(0f, 0.5f);
			case Side.TopLeft: return new Vector2(0f, 1f);
			case Side.Top: return new Vector2(0.5f, 1f);
			case Side.TopRight: return new Vector2(1f, 1f);
			case Side.Right: return new Vector2(1f, 0.5f);
			case Side.BottomRight: return new Vector2(1f, 0f);
			case Side.Bottom: return new Vector2(0.5f, 0f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}

	#endregion
}
