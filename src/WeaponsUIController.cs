/*
 * Fills a scrollable grid with one cell per weapon type, pairs each cell with a cloned 3D model
 * anchored to it, and tracks the cells by type so that one can be marked selected. UpdateWithData
 * rebuilds the grid. SelectWeapon clears every selection and then selects the requested type. A
 * cell click is forwarded as its weapon type to onSelectButtonClickDelegate.
 */
using UnityEngine;
using Extensions;
using System.Collections.Generic;
using System.Linq;

public class WeaponsUIController : Container3dModelsUIController  {

	public delegate void OnSelectButtonClick(EWeaponType eWeaponType);
	public OnSelectButtonClick onSelectButtonClickDelegate;

	private Dictionary<EWeaponType, UIPlayerWeaponCell> weaponsCells = new Dictionary<EWeaponType, UIPlayerWeaponCell>();

	public void UpdateWithData(List<EWeaponType> weaponsData) {
		// A null list leaves the current cells untouched.
		if (weaponsData == null) {return;}
		titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Death_WeaponsTitle));
		grid.hideInactive = false;
		if (weaponsCells == null) {
			weaponsCells = new Dictionary<EWeaponType, UIPlayerWeaponCell>();
		}
		weaponsCells.Clear();
		// Asks for as many cells as there are weapons and as many models as cells returned, so
		// index i pairs a weapon, a cell and a model.
		List<GameObject> cellsOfSkins = UIManager.CloneChildrens(grid.transform, weaponsData.Count);
		List<GameObject> modelsOfSkins = UIManager.CloneChildrens(models3dGroup.transform, cellsOfSkins.Count);
		for (int i = 0; i < cellsOfSkins.Count; i++) {
			EWeaponType weaponType = weaponsData[i];
			WeaponItem weaponItem = WeaponData.Instance.GetWeapon(weaponType);
			GameObject cell = cellsOfSkins[i];
			cell.name = string.Format("Cell_{0:00}", i);
			UIPlayerWeaponCell weaponUICell = cell.GetComponent<UIPlayerWeaponCell>();
			// Cells without the component are skipped and never registered, so SelectWeapon cannot
			// reach their type.
			if (weaponUICell) {
				weaponUICell.Setup(weaponItem);
				weaponUICell.onCellClickDelegates = OnCellClick;

				GameObject modelGameObject = modelsOfSkins[i];
				UIAnchor modelAnchor = modelGameObject.GetComponent<UIAnchor>();
				modelAnchor.container = weaponUICell.CachedGameObject;
				PrefabInstance instance = modelGameObject.GetComponentInChildren<PrefabInstance>();
				instance.PrefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath(weaponType);
				TouchDragRotation touch = instance.GetComponentInChildren<TouchDragRotation>(true);
				if (touch != null) {
					// Drag rotation is turned off on the model preview inside the cell.
					touch.IsEnabled = false;
				}


				// A duplicate weapon type overwrites the earlier entry, so the later cell takes
				// the dictionary slot.
				weaponsCells[weaponType] = weaponUICell;
				// Appended to the inherited list; this method does not clear it.
				modelsTransforms.Add(modelGameObject.transform);
			}
		}
		grid.hideInactive = true;
		grid.Reposition();
		uiScrollView.ResetPosition();
	}

	public void SelectWeapon(EWeaponType eWeaponType) {
		// The keys are copied to a list before the loop. A type that has no cell makes the final
		// line throw KeyNotFoundException.
		List<EWeaponType> keys = weaponsCells.Keys.ToList();
		for (int i = 0; i < keys.Count; i++) {
			weaponsCells[keys[i]].IsSelected = false;
		}
		weaponsCells[eWeaponType].IsSelected = true;
	}

	private void OnCellClick(UIPlayerWeaponCell sender) {
		if (onSelectButtonClickDelegate != null) {
			// Turns the clicked cell back into its weapon type for listeners; nothing is called
			// when no listener is set.
			onSelectButtonClickDelegate(sender.WeaponInfo.WeaponType);
		}
	}


}
