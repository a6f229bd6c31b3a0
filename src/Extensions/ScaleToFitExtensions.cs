using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// Fits a sprite or texture widget into a box keeping the picture's proportions: the widget
	/// gets the largest size of those proportions that fits, and grows past the picture's own size
	/// only with allowUpscale. A picture whose size is not known fills the box.
	/// </summary>
	public static class ScaleToFitExtensions
	{
		#region UISprite

		public static void ScaleToFit(this UISprite sprite)
		{
			ScaleToFit(sprite, sprite.localSize, false);
		}

		public static void ScaleToFit(this UISprite sprite, bool allowUpscale)
		{
			ScaleToFit(sprite, sprite.localSize, allowUpscale);
		}

		/// <summary>
		/// Fits into the given box, e.g. the size the widget had before its sprite changed.
		/// </summary>
		public static void ScaleToFit(this UISprite sprite, Vector2 box)
		{
			ScaleToFit(sprite, box, false);
		}

		private static void ScaleToFit(UISprite sprite, Vector2 box, bool allowUpscale)
		{
			// The atlas tells no sprite sizes, so the sprite's own size is not known here.
			FitWidget(sprite, Vector2.zero, box, allowUpscale);
		}

		#endregion

		#region UITexture

		public static void ScaleToFit(this UITexture texture)
		{
			// The shown part of the texture (its uv rectangle) in pixels.
			Texture tex = texture.mainTexture != null ? texture.mainTexture : (texture.material != null ? texture.material.mainTexture : null);
			Vector2 native = tex != null ? new Vector2(tex.width * texture.uvRect.width, tex.height * texture.uvRect.height) : Vector2.zero;

			FitWidget(texture, native, texture.localSize, false);
		}

		#endregion

		private static void FitWidget(UIWidget widget, Vector2 native, Vector2 box, bool allowUpscale)
		{
			if (native.x <= 0f || native.y <= 0f)
			{
				widget.width = Mathf.RoundToInt(box.x);
				widget.height = Mathf.RoundToInt(box.y);
				return;
			}

			float scale = Mathf.Min(box.x / native.x, box.y / native.y);
			if (!allowUpscale && scale > 1f)
			{
				scale = 1f;
			}
			widget.width = Mathf.RoundToInt(native.x * scale);
			widget.height = Mathf.RoundToInt(native.y * scale);
		}
	}
}
