/*
 * Wraps an optional title label and an optional icon sprite. It sets colour, text, sprite and
 * visibility on whichever of them is assigned and skips any that is null.
 */
using Extensions;
using UnityEngine;

public class UIIconTitleWidget : MonoBehaviour, ITitleIcon
{
	public UILabel title;
	public UISprite icon;

	/// <summary>
	/// Title widths that ResizeTitle applies when the icon is shown or hidden. A value of zero or
	/// less leaves the width unchanged.
	/// </summary>
	public int titleWidthEnabledIcon = 100;
	public int titleWidthDisabledIcon = 100;

	public void SetTitleColor( Color color )
	{
		if ( title != null )
		{
			title.color = color;
		}
	}

	public void SetIconColor( Color color )
	{
		if ( icon != null )
		{
			icon.color = color;
		}
	}

	public void SetTitleIconColor( Color color )
	{
		SetTitleColor( color );
		SetIconColor( color );
	}

	public void SetActive( bool active )
	{
		NGUITools.SetActive( gameObject, active );
	}

	public void SetActiveIcon( bool active )
	{
		if ( icon != null )
		{
			NGUITools.SetActive( icon.gameObject, active );
		}
	}

	public void SetActiveTitle( bool active )
	{
		if ( title != null )
		{
			NGUITools.SetActive( title.gameObject, active );
		}
	}

	public void SetIconSprite( string spriteName )
	{
		if ( icon != null )
		{
			icon.spriteName = spriteName;
		}
	}

	public void ResizeTitle()
	{
		// Example: with the icon hidden and titleWidthDisabledIcon at 100, the title becomes 100
		// wide. Nothing changes if the title itself is inactive.
		if ( title != null && NGUITools.GetActive( title ) )
		{
			if ( icon != null && NGUITools.GetActive( icon ) )
			{
				if ( titleWidthEnabledIcon > 0 )
				{
					title.width = titleWidthEnabledIcon;
				}
			}
			else
			{
				if ( titleWidthDisabledIcon > 0 )
				{
					title.width = titleWidthDisabledIcon;
				}
			}
		}
	}

	public void SetTitleText( string text )
	{
		if ( title != null )
		{
			title.text = text;
		}
	}

	public void ScaleIconToFit()
	{
		if ( icon != null )
		{
			icon.ScaleToFit( true );
		}
	}
}
