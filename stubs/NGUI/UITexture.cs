// Replaces NGUI: UITexture, a widget showing a texture or a material, with a uv rectangle.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] protected Texture mTexture;
	[SerializeField] protected Material mMat;
	[SerializeField] protected Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	/// <summary>
	/// The shown part of the texture (the uv rectangle of the texture, or of the material's
	/// texture) in pixels.
	/// </summary>
	protected override Vector2 nativeSize
	{
		get
		{
			Texture tex = mTexture;
			if (tex == null && mMat != null)
			{
				tex = mMat.mainTexture;
			}
			if (tex == null)
			{
				return Vector2.zero;
			}
			return new Vector2(tex.width * mRect.width, tex.height * mRect.height);
		}
	}
}
