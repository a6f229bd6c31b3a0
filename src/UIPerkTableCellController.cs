/*
 * Fills one cell of the perk selection table with a perk's icon, count and availability, and
 * reports clicks on the cell or its plus button with the perk type and slot id from the last
 * Setup. Background colours and visible elements depend on whether the perk is unlocked, whether
 * any are owned and whether it is premium. When PerkData does not know the perk, only the icon is
 * updated and the other elements keep their previous state.
 */
using Extensions;
using UnityEngine;

public class UIPerkTableCellController : CachedMonoBehaviour
{
	#region Delegates
	public delegate void OnPlusBtnClicked(EPerkType perkType);
	public delegate void OnCellClicked(EPerkType perkType, int slotId);
	#endregion

	#region Variables
	[SerializeField]
	protected UISprite perkIconUISprite;

	[SerializeField]
	protected Vector2 defaultPerkIconSize = Vector3.zero;

	[SerializeField]
	protected Color unlockedPerkIconColor = Color.white;

	[SerializeField]
	protected Color lockedPerkIconColor = Color.white;

	[SerializeField]
	protected UILabel perkCountUILabel;

	[SerializeField]
	protected UIButtonExt plusUIButtonExt;

	[SerializeField]
	protected UILabel requiredLevelUILabel;

	[SerializeField]
	protected Transform unlockGroupTransform;

	[SerializeField]
	protected UISprite bgCellUISprite;

	[SerializeField]
	protected Color defaultPerkBgColor = Color.white;

	[SerializeField]
	protected Color defaultRequiredLevelPerkBgColor = Color.white;

	[SerializeField]
	protected Color premiumPerkBgColor = Color.white;

	[SerializeField]
	protected Color premiumRequiredLevelPerkBgColor = Color.white;

	[SerializeField]
	protected UIButtonExt cellContentUIButtonExt;

	/// <summary>
	/// Both are set only by Setup and passed unchanged to the click delegates.
	/// </summary>
	private EPerkType perkType;
	private int slotId = -1;
	#endregion

	#region Events
	public OnPlusBtnClicked onPlusBtnClickedDelegates;
	public OnCellClicked onCellClickedDelegates;
	#endregion

	#region Implementations
	public void Setup(int slotId, EPerkType perkType, int count, bool isUnlocked)
	{
		this.slotId = slotId;
		this.perkType = perkType;

		perkIconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName(perkType);
		// The icon is reset to the default box before ScaleToFit, so every sprite fits the same
		// area.
		perkIconUISprite.width = Mathf.FloorToInt(defaultPerkIconSize.x);
		perkIconUISprite.height = Mathf.FloorToInt(defaultPerkIconSize.y);

		perkIconUISprite.ScaleToFit();

		perkIconUISprite.color = isUnlocked ? unlockedPerkIconColor : lockedPerkIconColor;

		PerkItem item = PerkData.Instance.GetPerk(perkType);
		if (item != null)
		{
			// Unlocked with a count above zero uses the normal colours; locked or zero-count uses
			// the required-level colours; for example an unlocked premium perk with count 0 gets
			// premiumRequiredLevelPerkBgColor.
			Color colorBg = (isUnlocked && count > 0) ? (item.IsPremium ? premiumPerkBgColor : defaultPerkBgColor) : (item.IsPremium ? premiumRequiredLevelPerkBgColor : defaultRequiredLevelPerkBgColor);
			bgCellUISprite.color = colorBg;

			cellContentUIButtonExt.defaultColor = cellContentUIButtonExt.hover = colorBg;
			// Colour subtraction also lowers alpha, so alpha is set back to 1 below.
			cellContentUIButtonExt.pressed = colorBg - Color.gray;
			cellContentUIButtonExt.pressed.a = 1f;

			if (isUnlocked)
			{
				NGUITools.SetActive(requiredLevelUILabel.cachedGameObject, false);

				// The plus button stays hidden while this tutorial's state is NONE and shows in
				// any other state.
				if (TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchSelectPerkType) == ETutorialState.NONE)
				{
					NGUITools.SetActive(plusUIButtonExt.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(plusUIButtonExt.gameObject, true);
				}

				NGUITools.SetActive(perkCountUILabel.cachedGameObject, true);
				// The count is shown even when zero, as "x0", while the unlock group below is
				// hidden in that case.
				perkCountUILabel.InitializeLabelWithTextSafely(string.Format("x{0}", count));

				if (count == 0)
				{
					NGUITools.SetActive(unlockGroupTransform.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(unlockGroupTransform.gameObject, true);
				}
			}
			else
			{
				NGUITools.SetActive(plusUIButtonExt.gameObject, false);
				// These elements are hidden here and shown again by the unlocked branch as needed
				// when a cell is reused.
				NGUITools.SetActive(perkCountUILabel.cachedGameObject, false);
				NGUITools.SetActive(unlockGroupTransform.gameObject, false);
				NGUITools.SetActive(requiredLevelUILabel.cachedGameObject, true);

				// The perk's required level is inserted into the localized format string.
				requiredLevelUILabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.PerkBuyAV_RequiredLevel), item.RequiredLevel));
			}
		}
	}

	public void OnPlusBtnClick()
	{
		if (onPlusBtnClickedDelegates != null)
		{
			onPlusBtnClickedDelegates(perkType);
		}
	}

	public void OnCellClick()
	{
		if (onCellClickedDelegates != null)
		{
			onCellClickedDelegates(perkType, slotId);
		}
	}
	#endregion
}
