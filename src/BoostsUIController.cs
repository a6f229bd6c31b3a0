/*
 * Fills a grid with shop cells for boost items and pairs each cell with a cloned 3D weapon model
 * anchored to it. A cell click becomes a purchase callback carrying that cell's ShopItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using Extensions;


public class BoostsUIController : Container3dModelsUIController 
{

	public delegate void OnPurchaseButtonClickDelegate(ShopItem shopItem);

	public OnPurchaseButtonClickDelegate onPurchaseButtonClickDelegates;


	private List<UIShopItemCell> cells = new List<UIShopItemCell>();


	/// <summary>
	/// Null data leaves the current cells untouched. The cell count sets the model count, so index
	/// i pairs an item, its cell and its model. The reward's entity type is read as a weapon type
	/// to choose the model prefab.
	/// </summary>
	public void UpdateWithData(List<ShopItem> weaponsShopData)
	{
		if (weaponsShopData == null)
		{
			return;
		}

		cells.Clear();

		// Inactive children stay counted while cloning; hideInactive is restored before Reposition
		// lays out the final cells.
		grid.hideInactive = false;

		titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Death_BoostsTitle));
		NGUITools.SetActive(titleUILabel.cachedGameObject, weaponsShopData.Count > 0);

		List<GameObject> cellsClones = UIManager.CloneChildrens(grid.transform, weaponsShopData.Count);
		List<GameObject> modesls3dClones = UIManager.CloneChildrens(models3dGroup.transform, cellsClones.Count);

		for (int i = 0; i < cellsClones.Count; i++)
		{
			ShopItem shopItem = weaponsShopData[i];
			EWeaponType weaponType = (EWeaponType)shopItem.reward.rewardEntityType;

			GameObject currentCellClone = cellsClones[i];
			UIShopItemCell currentShopItemCell = currentCellClone.GetComponent<UIShopItemCell>();
			currentShopItemCell.Setup(shopItem);
			currentShopItemCell.onCellClickDelegates = OnCellClick;

			GameObject current3dModelClone = modesls3dClones[i];
			UIAnchor anchor = current3dModelClone.GetComponent<UIAnchor>();
			anchor.container = currentShopItemCell.BoostAnchor.gameObject;
			PrefabInstance currentPrefabInstance = current3dModelClone.GetComponentInChildren<PrefabInstance>();
			currentPrefabInstance.PrefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath(weaponType);
			// Drag rotation is turned off for these previews when the model has that script.
			TouchDragRotation rotationScript = currentPrefabInstance.GetComponentInChildren<TouchDragRotation>(true);
			if (rotationScript != null)
			{
				rotationScript.IsEnabled = false;
			}

			cells.Add(currentShopItemCell);
			modelsTransforms.Add(current3dModelClone.transform);
		}

		grid.hideInactive = true;
		grid.Reposition();
	}

	/// <summary>
	/// Matches against the items set by the last UpdateWithData; null when none matches.
	/// </summary>
	public UIShopItemCell GetCell(ShopItem shopItem)
	{
		return cells.FirstOrDefault(cell => cell.shopItem == shopItem);
	}

	private void OnCellClick(UIShopItemCell sender)
	{
		if (onPurchaseButtonClickDelegates != null)
		{
			onPurchaseButtonClickDelegates(sender.shopItem);
		}
	}

}
