/*
 * Displays one perk slot as either an empty cell with an add button or a filled cell with the perk
 * icon, count and remove button. Clicks on the cell, plus and minus buttons are reported to
 * listeners with the stored slot id. ShowPerkData switches state immediately, while UpdatePerkData
 * can first shrink the current icon and then, in a one-shot callback, switch state and bounce the
 * new icon in. Each state switch starts by hiding every element that differs between the two
 * layouts.
 */
using Extensions;
using UnityEngine;

public class UIPerkSlotController : CachedMonoBehaviour
{
	#region Delegates
	public delegate void OnCellBtnClicked(int slotId);
	public delegate void OnPlusBtnClicked(int slotId);
	public delegate void OnMinusBtnClicked(int slotId);
	#endregion

	#region Variables
	[SerializeField]
	protected Transform noPerkCellGroupTransform;
	
	[SerializeField]
	protected Transform perkCellGroupTransform;
	
	[SerializeField]
	protected UISprite perkCellIconUISprite;
	
	[SerializeField]
	protected Vector2 defaultPerkCellIconSize = Vector2.zero;

	[SerializeField]
	protected UILabel perkCellCountUILabel;
	
	[SerializeField]
	protected UIButtonExt plusCellUIButtonExt;
	
	[SerializeField]
	protected UIButtonExt minusCellUIButtonExt;

	[SerializeField]
	protected UISprite bgCellUISprite;

	[SerializeField]
	protected Color defaultPerkBgColor = Color.white;

	[SerializeField]
	protected Color premiumPerkBgColor = Color.white;

	[SerializeField]
	protected UIButtonExt slotContentUIButtonExt;

	/// <summary>
	/// Stays -1 until ShowPerkData or an animated UpdatePerkData assigns it; click delegates
	/// receive the value as it stands.
	/// </summary>
	private int slotId = -1;
	#endregion

	#region Events
	public OnCellBtnClicked onCellBtnClickedDelegates;
	public OnPlusBtnClicked onPlusBtnClickedDelegates;
	public OnMinusBtnClicked onMinusBtnClickedDelegates;
	#endregion

	#region Implementations
	public void OnCellBtnClick()
	{
		if (onCellBtnClickedDelegates != null)
		{
			onCellBtnClickedDelegates(slotId);
		}
	}

	public void OnPlusBtnClick()
	{
		if (onPlusBtnClickedDelegates != null)
		{
			onPlusBtnClickedDelegates(slotId);
		}
	}
	
	public void OnMinusBtnClick()
	{
		if (onMinusBtnClickedDelegates != null)
		{
			onMinusBtnClickedDelegates(slotId);
		}
	}

	/// <summary>
	/// Both switch methods call this first, so nothing from the previous layout stays visible.
	/// </summary>
	private void HideUnstableElements()
	{
		NGUITools.SetActive(noPerkCellGroupTransform.gameObject, false);
		NGUITools.SetActive(perkCellGroupTransform.gameObject, false);
		NGUITools.SetActive(plusCellUIButtonExt.gameObject, false);
		NGUITools.SetActive(minusCellUIButtonExt.gameObject, false);
	}

	/// <summary>
	/// The attribute also exposes this in the inspector's context menu for previewing the layout.
	/// </summary>
	[ContextMenu("SwitchToEmptyCell")]
	private void SwitchToEmptyCell()
	{
		HideUnstableElements();
		
		NGUITools.SetActive(noPerkCellGroupTransform.gameObject, true);
		NGUITools.SetActive(plusCellUIButtonExt.gameObject, true);
		plusCellUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotAdd));
	}
	
	[ContextMenu("SwitchToNoEmptyCell")]
	private void SwitchToNoEmptyCell()
	{
		HideUnstableElements();
		
		NGUITools.SetActive(perkCellGroupTransform.gameObject, true);
		NGUITools.SetActive(minusCellUIButtonExt.gameObject, true);
		minusCellUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Game_PerkSlotRemove));

		// In the editor outside play mode, fills the cell with a sample perk so the filled layout
		// can be previewed.
		if (Application.isEditor && !Application.isPlaying)
		{
			SetupPerkCell(EPerkType.GRENADE_VEST_1, 10);
		}
	}

	private void SetupPerkCell(EPerkType perkType, int perkCount)
	{
		perkCellIconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName(perkType);

		// The icon is reset to the default box before ScaleToFit so sprites of any size fit the
		// same area; FloorToInt turns 64.7 into 64.
		perkCellIconUISprite.width = Mathf.FloorToInt(defaultPerkCellIconSize.x);
		perkCellIconUISprite.height = Mathf.FloorToInt(defaultPerkCellIconSize.y);

		perkCellIconUISprite.ScaleToFit();

		perkCellCountUILabel.InitializeLabelWithTextSafely(string.Format("x{0}", perkCount));

		// Colours change only when PerkData knows the perk; otherwise the previous colours remain.
		PerkItem item = PerkData.Instance.GetPerk(perkType);
		if (item != null)
		{
			Color colorBg = item.IsPremium ? premiumPerkBgColor : defaultPerkBgColor;
			bgCellUISprite.color = colorBg;
			
			slotContentUIButtonExt.defaultColor = slotContentUIButtonExt.hover = colorBg;
			// Unity colour subtraction does not clamp: white (1,1,1,1) minus gray (0.5,0.5,0.5,1)
			// gives (0.5,0.5,0.5,0), so alpha is forced back to 1 on the next line.
			slotContentUIButtonExt.pressed = colorBg - Color.gray;
			slotContentUIButtonExt.pressed.a = 1f;
		}
	}
	#endregion

	/// <summary>
	/// An UNDEFINED perk type means the slot is empty.
	/// </summary>
	public void ShowPerkData(int perkSlotId, EPerkType perkType, int count)
	{
		slotId = perkSlotId;
		if (perkType != EPerkType.UNDEFINED)
		{
			SwitchToNoEmptyCell();
			SetupPerkCell(perkType, count);
		}
		else
		{
			ClearPerkCell();
		}
	}

	public void UpdatePerkData(int perkSlotId, EPerkType perkType, int count, bool isAnimate = true)
	{
		if (isAnimate)
		{
			slotId = perkSlotId;

			// Captures perkType and count and runs either when the shrink tween finishes or at
			// once.
			EventDelegate delegateObj = new EventDelegate(() => {
				if (perkType == EPerkType.UNDEFINED)
				{
					ClearPerkCell();
					return;
				}

				SwitchToNoEmptyCell();
				SetupPerkCell(perkType, count);

				/// animate scale up
				TweenScale tween = UITweener.Begin<TweenScale>(perkCellIconUISprite.cachedGameObject, 0.5f);
				tween.delay = 0f;
				tween.from = Vector3.zero;
				tween.to = Vector3.one;
				tween.style = UITweener.Style.Once;
				tween.method = UITweener.Method.BounceIn;
				// Sampling at 0 applies the zero start scale right away, so the new icon does not
				// show at full size before the tween's first update.
				tween.Sample(0f, false);
			});
			// Removed after firing, so the shared tween's finished list does not run it again on
			// later tweens of this icon.
			delegateObj.oneShot = true;

			// Only a visible filled cell is shrunk first; an empty cell gets its new content
			// immediately.
			if (NGUITools.GetActive(perkCellGroupTransform.gameObject))
			{
				/// animate scale down
				TweenScale tween = UITweener.Begin<TweenScale>(perkCellIconUISprite.cachedGameObject, 0.25f);
				tween.delay = 0f;
				// Starting from the current scale lets an interrupted bounce shrink from wherever
				// it is.
				tween.from = tween.value;
				tween.to = Vector3.zero;
				tween.style = UITweener.Style.Once;
				tween.method = UITweener.Method.EaseIn;
				tween.AddOnFinished(delegateObj);
				tween.Sample(0f, false);
			}
			else
			{
				delegateObj.Execute();
			}
		}
		else
		{
			// Without animation the slot id and state are set directly through ShowPerkData.
			ShowPerkData(perkSlotId, perkType, count);
		}
	}

	/// clear/delete slot with perk icon
	public void ClearPerkCell()
	{
		SwitchToEmptyCell();
	}
}
