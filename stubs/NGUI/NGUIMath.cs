// Replaces NGUI: NGUIMath, bounds of widgets from their sizes and transforms, and pivot offsets.
using UnityEngine;

public static class NGUIMath
{
	#region Pivots

	/// <summary>
	/// Where the pivot sits in the widget's rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.
	/// </summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
		{
			v.x = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
		{
			v.x = 1f;
		}
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
		{
			v.y = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
		{
			v.y = 1f;
		}
		return v;
	}

	#endregion

	#region Bounds

	/// <summary>
	/// World-space bounds of the active widgets at and below the transform.
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(false);
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled)
			{
				continue;
			}
			foreach (Vector3 c in w.worldCorners)
			{
				Encapsulate(ref any, ref min, ref max, c);
			}
		}
		return MakeBounds(any, min, max);
	}

	/// <summary>
	/// Bounds of the widgets at and below the transform, in its own local space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false);
	}

	/// <summary>
	/// Bounds of the widgets at and below content, in the local space of relativeTo. With no
	/// widget the bounds are empty at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (relativeTo == null || content == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled)
			{
				continue;
			}
			foreach (Vector3 c in w.worldCorners)
			{
				Encapsulate(ref any, ref min, ref max, relativeTo.InverseTransformPoint(c));
			}
		}
		return MakeBounds(any, min, max);
	}

	static void Encapsulate(ref bool any, ref Vector3 min, ref Vector3 max, Vector3 p)
	{
		if (!any)
		{
			min = p;
			max = p;
			any = true;
			return;
		}
		min = Vector3.Min(min, p);
		max = Vector3.Max(max, p);
	}

	static Bounds MakeBounds(bool any, Vector3 min, Vector3 max)
	{
		if (!any)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Bounds b = new Bounds((min + max) * 0.5f, Vector3.zero);
		b.SetMinMax(min, max);
		return b;
	}

	#endregion
}
