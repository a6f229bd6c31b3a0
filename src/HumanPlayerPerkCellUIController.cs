/*
 * Shows one perk icon: the sprite comes from the perk type, and the size is reset to
 * defaultPerkItemSize, rounded down to whole pixels, before ScaleToFit adjusts it.
 */
using UnityEngine;


using Extensions;


public class HumanPlayerPerkCellUIController : CachedMonoBehaviour 
{

	[SerializeField]
	protected UISprite perkIconUISprite;


	[SerializeField]
	protected Vector2 defaultPerkItemSize = Vector2.zero;


	public void Setup(EPerkType perkType)
	{
		perkIconUISprite.spriteName = ResourcesStrings.GetPerkGameUIIconSpriteName(perkType);
		perkIconUISprite.width = Mathf.FloorToInt(defaultPerkItemSize.x);
		perkIconUISprite.height = Mathf.FloorToInt(defaultPerkItemSize.y);
		perkIconUISprite.ScaleToFit(true);
	}

}
