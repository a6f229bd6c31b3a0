/*
 * Shows one selectable weapon cell that holds a WeaponItem, shows a selection group while selected
 * and, after playing a click sound, reports clicks with itself as the sender.
 */
using UnityEngine;

public class UIPlayerWeaponCell : CachedMonoBehaviour
{
	#region Delegates
	public delegate void UIPlayerWeaponCellClickDelegate(UIPlayerWeaponCell sender);
	#endregion

	#region Variables
	[SerializeField]
	protected Transform selectGroupTransform;
	
	[SerializeField]
	protected UIAnchor2D tickUIAnchor2D;
	
	[SerializeField]
	protected Transform tickAnchorTransform;

	protected WeaponItem weaponInfo;
	public WeaponItem WeaponInfo 
	{ 
		get 
		{ 
			return weaponInfo;
		} 
	}
	
	private bool isSelected = false;
	public bool IsSelected 
	{ 
		get 
		{ 
			return isSelected;
		}
		
		set
		{
			// Acts only on a change; becoming selected also points the tick anchor at this cell's
			// tick transform.
			if (isSelected != value)
			{
				isSelected = value;
				NGUITools.SetActive(selectGroupTransform.gameObject, isSelected);

				if (isSelected && tickUIAnchor2D && tickAnchorTransform)
				{
					tickUIAnchor2D.container = tickAnchorTransform.gameObject;
				}
			}
		} 
	}
	#endregion

	#region Events
	public UIPlayerWeaponCellClickDelegate onCellClickDelegates;
	#endregion

	#region Implementations
	public void Setup(WeaponItem info)
	{
		weaponInfo = info;
		IsSelected = false;
		// Hidden explicitly because setting IsSelected to false does nothing when it is already
		// false.
		NGUITools.SetActive(selectGroupTransform.gameObject, false);
	}

	public void OnCellClick()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		if (onCellClickDelegates != null)
		{
			onCellClickDelegates(this);
		}
	}
	#endregion
}
