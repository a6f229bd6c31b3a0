/*
 * Shows one round statistic as an icon named "icon_" plus the statistic type's enum name, and the
 * value formatted with the caller's format string.
 */
using UnityEngine;


using Extensions;


public class GameStatisticCellUIController : CachedMonoBehaviour 
{

	[SerializeField]
	protected UISprite iconUISprite;
	[SerializeField]
	protected UILabel valueUILabel;


	public void Setup(EGameRoundStatisticType eGameStatisticType, int value, string format)
	{
		iconUISprite.spriteName = string.Format("icon_" + eGameStatisticType.ToString());
		iconUISprite.ScaleToFit(true);
		valueUILabel.InitializeLabelWithTextSafely(string.Format(format, value));
	}

}
