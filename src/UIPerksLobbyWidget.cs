/*
 * Lobby panel for perks with a row of slots built from PerkData.PerkSlots and a pop-up table of
 * perks to choose from. Clicking a slot or its plus button records selectedSlotId and opens the
 * table, whose cells are built with that id and forward their clicks to this widget's delegates.
 * The minus button deactivates the perk in PerkData and clears the slot. Hiding the table
 * refreshes the selected slot without animation and resets the selection to -1.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;

[ExecuteInEditMode]
public class UIPerksLobbyWidget : CachedMonoBehaviour
{
	#region Delegates
	public delegate void OnTableCellPlusBtnClicked(EPerkType perkType);
	public delegate void OnTableCellClicked(EPerkType perkType, int slotId);
	#endregion

	#region Variables
	/// table variables
	[SerializeField]
	protected UILabel perksTableGroupTitleUILabel;
	
	[SerializeField]
	protected Transform perksTableGroupTransform;
	
	[SerializeField]
	protected UIScrollView perksTableUIScrollView;
	
	[SerializeField]
	protected UIGridExt perksTableUIGridExt;

	/// slots variables
	[SerializeField]
	protected UILabel slotsGroupTitleUILabel;
	
	[SerializeField]
	protected UIScrollView perksSlotsUIScrollView;
	
	[SerializeField]
	protected UIGridExt perksSlotsUIGridExt;

	[SerializeField]
	protected bool turnOffSlotsSrcollViewOnSetup = false;

	/// controllers variables
	private Dictionary<int, UIPerkSlotController> slotsControllers = new Dictionary<int, UIPerkSlotController>();
	/// <summary>
	/// Rebuilt by every SetupGrid with one controller per perk type.
	/// </summary>
	private Dictionary<EPerkType, UIPerkTableCellController> tablePerksControllers = new Dictionary<EPerkType, UIPerkTableCellController>();

	private int selectedSlotId = -1;

	public int SelectedSlotId 
	{ 
		get 
		{ 
			return selectedSlotId;	
		} 
	}
	#endregion

	#region Events
	public OnTableCellPlusBtnClicked onTableCellPlusBtnClickedDelegates;
	public OnTableCellClicked onTableCellClickedDelegates;
	#endregion

	#region Implementations
	public void OnScreenClicked()
	{
		HidePerksTable();
	}

	private void OnTableCellClick(EPerkType perkType, int slotId)
	{
		if (onTableCellClickedDelegates != null)
		{
			onTableCellClickedDelegates(perkType, slotId);
		}
	}

	private void OnTableCellPlusBtnClick(EPerkType perkType)
	{
		if (onTableCellPlusBtnClickedDelegates != null)
		{
			onTableCellPlusBtnClickedDelegates(perkType);
		}
	}

	private void OnSlotBtnClicked(int slotId)
	{
		selectedSlotId = slotId;
		
		ShowPerksTable();
	}
	
	private void OnPlusBtnClicked(int slotId)
	{
		selectedSlotId = slotId;
		
		ShowPerksTable();
	}

	private void OnMinusBtnClicked(int slotId)
	{
		// The data is changed first and then the cell is cleared; an id with no controller is
		// still deactivated in PerkData.
		PerkData.Instance.DeactivatePerk(slotId);

		if (slotsControllers.ContainsKey(slotId))
		{
			slotsControllers[slotId].ClearPerkCell();
		}
	}

	/// <summary>
	/// Unlike the overloads below, this uses the caller's perk type and count and always animates.
	/// </summary>
	public void UpdateSlot(int slotId, EPerkType perkType, int perksCount)
	{
		if (slotsControllers.ContainsKey(slotId))
		{
			slotsControllers[slotId].UpdatePerkData(slotId, perkType, perksCount);
		}
	}

	/// <summary>
	/// Hiding the table also refreshes the selected slot before the slot row is rebuilt.
	/// </summary>
	public void Setup()
	{
		NGUITools.SetActive(CachedGameObject, true);
		HideUnstableElements();
		ShowPerksSlots();

		if (turnOffSlotsSrcollViewOnSetup)
		{
			perksSlotsUIScrollView.enabled = false;
		}
	}
	
	private void ShowPerksSlots()
	{
		slotsGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotsTitle));
		
		// Clone i is paired with PerkSlots[i]; clones without a slot controller are skipped.
		List<GameObject> clonedItems = UIManager.CloneChildrens(perksSlotsUIGridExt.transform, PerkData.Instance.PerkSlots.Count);
		
		for (int i = 0; i < clonedItems.Count; i++)
		{
			GameObject clone = clonedItems[i];
			UIPerkSlotController controller = clone.GetComponent<UIPerkSlotController>();
			
			if (controller)
			{
				PerkSlot perkSlotInfo = PerkData.Instance.PerkSlots[i];

				controller.onCellBtnClickedDelegates = OnSlotBtnClicked;
				controller.onPlusBtnClickedDelegates = OnPlusBtnClicked;
				controller.onMinusBtnClickedDelegates = OnMinusBtnClicked;

				controller.ShowPerkData(perkSlotInfo.Id, perkSlotInfo.CurrentPerkType, PerkData.Instance.GetPerksCount(perkSlotInfo.CurrentPerkType));

				// The indexer overwrites, so repeated Setup calls replace entries rather than
				// throwing on duplicates.
				slotsControllers[perkSlotInfo.Id] = controller;
			}
		}
		
		perksSlotsUIGridExt.Reposition();
		perksSlotsUIScrollView.ResetPosition();
	}
	
	private void ShowPerksTable()
	{
		NGUITools.SetActive(perksTableGroupTransform.gameObject, true);
		
		perksTableGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkTableTitle));
		
		SetupGrid();
	}

	/// <summary>
	/// Sets the selection itself, so callers need not go through a slot click before the table is
	/// built.
	/// </summary>
	public void ShowPerksTable(int slotId)
	{
		selectedSlotId = slotId;

		NGUITools.SetActive(perksTableGroupTransform.gameObject, true);
		
		perksTableGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkTableTitle));
		
		SetupGrid();
	}

	public UIPerkTableCellController GetTableCellController(EPerkType perkType)
	{
		if (tablePerksControllers.ContainsKey(perkType))
		{
			return tablePerksControllers[perkType];
		}

		return null;
	}

	public void UpdatePerksTable()
	{
		SetupGrid();
	}

	public void HidePerksTable()
	{
		// Refreshes the selected slot before the selection is reset to -1.
		UpdateSlot(selectedSlotId, false);
		selectedSlotId = -1;

		NGUITools.SetActive(perksTableGroupTransform.gameObject, false);
	}

	/// <summary>
	/// slotId must have a controller from ShowPerksSlots or the indexer throws; an empty slot is
	/// not cleared here, only the grid is repositioned.
	/// </summary>
	public void UpdateSlot(int slotId, bool isAnimate = true)
	{
		PerkSlot slotInfo = PerkData.Instance.GetPerkSlot(slotId);
		if (slotInfo != null && slotInfo.CurrentPerkType != EPerkType.UNDEFINED)
		{
			PerkItem item = PerkData.Instance.GetPerk(slotInfo.CurrentPerkType);
			if (item != null)
			{
				slotsControllers[slotId].UpdatePerkData(slotId, slotInfo.CurrentPerkType, item.Count, isAnimate);
			}
		}

		perksSlotsUIGridExt.Reposition();
		perksSlotsUIScrollView.ResetPosition();
	}

	/// <summary>
	/// Same as the overload above, but for the currently selected slot.
	/// </summary>
	public void UpdateSlot(bool isAnimate = true)
	{
		PerkSlot slotInfo = PerkData.Instance.GetPerkSlot(SelectedSlotId);
		if (slotInfo != null && slotInfo.CurrentPerkType != EPerkType.UNDEFINED)
		{
			PerkItem item = PerkData.Instance.GetPerk(slotInfo.CurrentPerkType);
			if (item != null)
			{
				slotsControllers[SelectedSlotId].UpdatePerkData(selectedSlotId, slotInfo.CurrentPerkType, item.Count, isAnimate);
			}
		}
		
		perksSlotsUIGridExt.Reposition();
		perksSlotsUIScrollView.ResetPosition();
	}
	
	private void SetupGrid()
	{
		List<PerkItem> perks = new List<PerkItem>(PerkData.Instance.PerkItems);
		// Keeps only perks whose TranslateToPerkType is UNDEFINED; all others are left out of the
		// table.
		perks.RemoveAll(pi => pi.TranslateToPerkType != EPerkType.UNDEFINED);

		List<GameObject> clonedItems = UIManager.CloneChildrens(perksTableUIGridExt.transform, perks.Count);
		
		// Cleared before refilling so GetTableCellController never returns a cell from an earlier
		// build.
		tablePerksControllers.Clear();

		for (int i = 0; i < clonedItems.Count; i++)
		{
			GameObject clone = clonedItems[i];
			UIPerkTableCellController controller = clone.GetComponent<UIPerkTableCellController>();
			
			if (controller)
			{
				PerkItem perkInfo = perks[i];

				controller.onCellClickedDelegates = OnTableCellClick;
				controller.onPlusBtnClickedDelegates = OnTableCellPlusBtnClick;
				// Every cell gets the current selectedSlotId, which is why both ShowPerksTable
				// variants set the selection before calling SetupGrid.
				controller.Setup(selectedSlotId, perkInfo.PerkType, perkInfo.Count, perkInfo.IsAvailableByRequiredLevel);

				tablePerksControllers[perkInfo.PerkType] = controller;
			}
		}
		
		perksTableUIGridExt.Reposition();
		perksTableUIScrollView.ResetPosition();
	}
	
	private void HideUnstableElements()
	{
		HidePerksTable();
	}
	#endregion
}
