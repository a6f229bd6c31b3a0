// Replaces NGUI: UILabel, a widget holding a text and its effect colour.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	/// <summary>
	/// Rebuilds the glyphs of every label's font. Labels are not drawn here, so there are no
	/// glyphs to rebuild.
	/// </summary>
	public static void RefreshFonts()
	{
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}
}
