// Replaces NGUI: UIGrid, which lays its children out in cells of a fixed size.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	#region Fields

	public Sorting sorting = Sorting.None;

	/// <summary>
	/// Where the laid-out block sits against the grid's origin.
	/// </summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>
	/// Cells per row (or column), 0 for one line.
	/// </summary>
	public int maxPerLine = 0;

	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Inactive children take no cell.
	/// </summary>
	public bool hideInactive = false;

	#endregion

	#region Life cycle

	protected virtual void Start()
	{
		Reposition();
	}

	#endregion

	#region Children

	/// <summary>
	/// The children that take a cell, in the order of the grid's sorting.
	/// </summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic)
			{
				list.Sort(SortByName);
			}
			else if (sorting == Sorting.Horizontal)
			{
				list.Sort(SortHorizontal);
			}
			else if (sorting == Sorting.Vertical)
			{
				list.Sort(SortVertical);
			}
		}
		return list;
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}

	public static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	public static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	#endregion

	#region Layout

	/// <summary>
	/// Lays the children out in cells now.
	/// </summary>
	public virtual void Reposition()
	{
		ResetPosition(GetChildList());
	}

	/// <summary>
	/// Cell (x, y) sits at (x * cellWidth, -y * cellHeight) from the top-left; the whole block is
	/// then shifted by the pivot. Each child keeps its z.
	/// </summary>
	protected void ResetPosition(List<Transform> list)
	{
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft || list.Count == 0)
		{
			return;
		}
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
		float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}

	#endregion
}
