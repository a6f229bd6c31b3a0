using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI grid with helpers for its cells, the grid's direct children. Inactive children count as
/// cells unless hideInactive is set.
/// </summary>
public class UIGridExt : UIGrid
{
	public List<GameObject> GetCells()
	{
		return UIManager.GetChildrens(transform, hideInactive);
	}

	/// <summary>
	/// Cells ordered by name.
	/// </summary>
	public List<GameObject> GetSortedCells()
	{
		return UIManager.GetSortedChildrens(transform, hideInactive);
	}

	public List<Transform> GetCellsTransform()
	{
		return GetCells().ConvertAll<Transform>(cell => cell.transform);
	}

	/// <summary>
	/// Adds a copy of the prefab as the last cell, active or not; the grid is not laid out here.
	/// </summary>
	public GameObject AddCell(GameObject cellPrefab, bool active)
	{
		GameObject cell = NGUITools.AddChild(gameObject, cellPrefab);
		NGUITools.SetActive(cell, active);
		return cell;
	}

	/// <summary>
	/// Takes the cell out of the grid at once and destroys it.
	/// </summary>
	public void RemoveCell(GameObject cell)
	{
		if (cell != null)
		{
			cell.transform.parent = null;
			Destroy(cell);
		}
	}
}
