using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// Extension methods for UIButton objects.
	/// </summary>
	public static class UIButtonExtensions
	{
		/// <summary>
		/// Gets the size.
		/// Warning!!! Workaround used, based in the fact that the UIButton's tweenTarget has the background UISprite
		/// Dirty fix coz of lack of knowledge about behaviour of UIButton
		/// </summary>
		/// <returns>The size.</returns>
		/// <param name="button">Button.</param>
		public static Vector2 GetSize (this UIButton button)
		{
			//this part was copied from UIButton
			if (button.mInitDone == false)
			{
				// The flag is set before OnInit, as UIButton does, so tweenTarget is resolved
				// before it is read below.
				button.mInitDone = true;
				button.OnInit();
			}

			// Without a tweenTarget the button's own transform is measured.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (button.tweenTarget == null ? button.transform : button.tweenTarget.transform);
			
			return new Vector2
			{
				x = bounds.size.x,
				y = bounds.size.y
			};
		}

		public static void AlignLabelWithIcon(this UIButton button, UILabel label, UIWidget icon, float offset, float scaleCoeff = 1f, float fillPercent = 0.8f)
		{
			Transform root = button.tweenTarget == null ? button.transform : button.tweenTarget.transform;

			Vector3 new_pos = label.transform.localPosition;

			// Requires at least one UISprite under root, inactive ones included. Example: a width
			// of 200 with fillPercent 0.8 and scaleCoeff 1 gives 160.
			int ammount = Mathf.RoundToInt(Mathf.Abs(root.GetComponentsInChildren<UISprite>(true)[0].width)*fillPercent/scaleCoeff);
			
			if(icon.gameObject.activeSelf)
			{									//this control what happens if icon is disabled
				// Example: an icon at x 20 with width 30 gives 50. The label then moves 25 left
				// and its width drops from 160 to 110.
				float offsetX = icon.transform.localPosition.x + icon.width;

				new_pos.x = offset-offsetX/2;

				ammount = ammount- (int)(offsetX/scaleCoeff);
			}
			else
			{
				new_pos.x = offset;
			}

			label.width = ammount;

			label.transform.localPosition = new_pos;
		}
	}
}
