// Replaces NGUI: UIWidget, a rectangle with colour, size, depth and pivot (it holds state; nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	#region Serialized state

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	#endregion

	#region Properties

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	/// <summary>
	/// Width in virtual pixels, at least 2.
	/// </summary>
	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 2); }
	}

	/// <summary>
	/// Height in virtual pixels, at least 2.
	/// </summary>
	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, 2); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < corners.Length; ++i)
			{
				corners[i] = t.TransformPoint(corners[i]);
			}
			return corners;
		}
	}

	#endregion

	#region Bounds and size

	/// <summary>
	/// Bounds in the space of relativeParent (the widget's own space when null).
	/// </summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector3[] corners = relativeParent == null ? localCorners : worldCorners;
		if (relativeParent != null)
		{
			for (int i = 0; i < corners.Length; ++i)
			{
				corners[i] = relativeParent.InverseTransformPoint(corners[i]);
			}
		}
		Bounds b = new Bounds(corners[0], Vector3.zero);
		for (int i = 1; i < corners.Length; ++i)
		{
			b.Encapsulate(corners[i]);
		}
		return b;
	}

	/// <summary>
	/// Whole-pixel position and unit scale (the sign of each axis is kept). Subclasses also take
	/// their content's natural size where they know it.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	#endregion
}
