// Replaces NGUI: UITable, which lays its children out in columns and rows sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	#region Fields

	/// <summary>
	/// Cells per row, 0 for one row.
	/// </summary>
	public int columns = 0;

	public Sorting sorting = Sorting.None;

	/// <summary>
	/// Where the laid-out block sits against the table's origin.
	/// </summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>
	/// Space around each cell.
	/// </summary>
	public Vector2 padding = Vector2.zero;

	/// <summary>
	/// Inactive children take no cell.
	/// </summary>
	public bool hideInactive = true;

	#endregion

	#region Life cycle

	protected virtual void Start()
	{
		Reposition();
	}

	#endregion

	#region Children

	/// <summary>
	/// The children that take a cell, in the order of the table's sorting.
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
				list.Sort(UIGrid.SortByName);
			}
			else if (sorting == Sorting.Horizontal)
			{
				list.Sort(UIGrid.SortHorizontal);
			}
			else if (sorting == Sorting.Vertical)
			{
				list.Sort(UIGrid.SortVertical);
			}
		}
		return list;
	}

	#endregion

	#region Layout

	/// <summary>
	/// Lays the children out now.
	/// </summary>
	public virtual void Reposition()
	{
		RepositionVariableSize(GetChildList());
	}

	/// <summary>
	/// Each column is as wide as its widest cell and each row as tall as its tallest, padding
	/// around every cell; a cell's widgets start at its top-left corner (bottom-left going Up).
	/// The whole block is then shifted by the pivot. Each child keeps its z.
	/// </summary>
	protected void RepositionVariableSize(List<Transform> children)
	{
		int count = children.Count;
		if (count == 0)
		{
			return;
		}
		int cols = columns > 0 ? columns : count;
		int rows = (count + cols - 1) / cols;
		Bounds[] cells = new Bounds[count];
		float[] colWidths = new float[cols];
		float[] rowHeights = new float[rows];

		for (int i = 0; i < count; ++i)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			Vector3 scale = children[i].localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			cells[i] = b;
			colWidths[i % cols] = Mathf.Max(colWidths[i % cols], b.size.x);
			rowHeights[i / cols] = Mathf.Max(rowHeights[i / cols], b.size.y);
		}

		float totalWidth = 0f;
		float totalHeight = 0f;
		foreach (float w in colWidths)
		{
			totalWidth += w + padding.x * 2f;
		}
		foreach (float h in rowHeights)
		{
			totalHeight += h + padding.y * 2f;
		}

		float yOffset = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float xOffset = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= count)
				{
					break;
				}
				Bounds b = cells[i];
				Transform t = children[i];
				Vector3 pos = t.localPosition;
				pos.x = xOffset + padding.x - b.min.x;
				pos.y = -(yOffset + padding.y) - b.max.y;
				t.localPosition = pos;
				xOffset += colWidths[c] + padding.x * 2f;
			}
			yOffset += rowHeights[r] + padding.y * 2f;
		}

		if (pivot == UIWidget.Pivot.TopLeft)
		{
			return;
		}
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, totalWidth, po.x);
		float fy = Mathf.Lerp(-totalHeight, 0f, po.y);
		foreach (Transform t in children)
		{
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}

	#endregion
}
