/*
 * Helpers that fill NGUI labels, textures and ITitleIcon widgets with content, tolerate null
 * targets, and show or hide each target depending on whether there is anything to display. The
 * title, icon and price helpers all go through InitializeWidgetWithTitleAndIconSafely, which takes
 * a title and icon pair where an empty string hides that part. RefreshLabelTextAnimated chains two
 * scale tweens: the label shrinks to zero, its text is swapped when that tween finishes, and it
 * then grows back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extensions
{
    public static class WidgetsInitializationExtensions
    {
        /// <summary>
        /// Safely initializes the label.
        /// </summary>
        /// <param name="label">nullable parameter</param>
        /// <param name="text">Text.</param>
        public static void InitializeLabelWithTextSafely (this UILabel label, string text)
        {
            // Empty text both clears and hides the label, so a hidden label never keeps stale
            // text. A null label is ignored in either branch.
            if(string.IsNullOrEmpty(text))
            {
                if(label != null)
                {
                    label.text = string.Empty;
                    NGUITools.SetActive(label.cachedGameObject, false);
                }
            }else
            {
                if(label != null)
                {
                    NGUITools.SetActive(label.cachedGameObject, true);
                    label.text = text;
                }
            }
        }

        public static void InitializeTextureWithRectAndAtlasSafely (UITexture texture, Texture2DAtlas atlas, Rect uv, bool scaleToFit = true)
        {
            // When atlas is null and the texture exists, the first test already hides it, so the
            // else branch only reaches atlas.AtlasMaterial with a non-null atlas. A UV rect with
            // zero width or height also hides the texture.
            if((atlas == null && texture != null) || (uv.size.x == 0 || uv.size.y == 0))
            {
                if(texture != null)
                    NGUITools.SetActive(texture.cachedGameObject, false);
            }
            else if(texture != null)
            {
                NGUITools.SetActive(texture.cachedGameObject, true);
                texture.material = null;
                texture.mainTexture = null;

                texture.material = atlas.AtlasMaterial;
                texture.uvRect = uv;

                if(scaleToFit)
                    texture.ScaleToFit();
            }
        }

        public static void InitializeWidgetWithTitleSafely (this ITitleIcon widget, string title)
        {
			InitializeWidgetWithTitleAndIconSafely(widget, new KeyValuePair<string, string>(title, string.Empty));
        }

		public static void InitializeWidgetWithIconSafely (this ITitleIcon widget, string iconSpriteName)
		{
			InitializeWidgetWithTitleAndIconSafely(widget, new KeyValuePair<string, string>(string.Empty, iconSpriteName));
		}

		/// <summary>
		/// A price of zero or less shows the localized free text with no icon. A positive price is
		/// formatted by StringTools.IntMoneyToString and shown beside the currency sprite.
		/// </summary>
		public static void InitializeWidgetWithIngameCurrencyPriceSafely (this ITitleIcon widget, int price, string currencySprite)
		{
            if (price > 0)
            {
                InitializeWidgetWithTitleAndIconSafely (widget, new KeyValuePair<string, string> (StringTools.IntMoneyToString (price), currencySprite));
            }else
            {
                InitializeWidgetWithTitleSafely(widget, GameStrings.GetLocalizedString(GameStrings.Common_Free));
            }
		}

		public static void InitializeWidgetWithTitleAndIconSafely (this ITitleIcon widget, KeyValuePair<string, string> titleIconPair)
		{
			// Key is the title and Value is the icon sprite name. The widget as a whole is active
			// when at least one of them is non-empty.
			if(widget != null)
			{
				if(!string.IsNullOrEmpty(titleIconPair.Key) || !string.IsNullOrEmpty(titleIconPair.Value))
					widget.SetActive(true);
				else
					widget.SetActive(false);
			}
			else
			{
				return;
			}
			
			// An empty title is also written as empty text, so a hidden title keeps no old text.
			if(string.IsNullOrEmpty(titleIconPair.Key))
			{
				widget.SetTitleText(string.Empty);
				widget.SetActiveTitle(false);
			}
			else{
				widget.SetActiveTitle(true);
				widget.SetTitleText(titleIconPair.Key);
			}

			if(string.IsNullOrEmpty(titleIconPair.Value))
			{
				widget.SetActiveIcon(false);
			}
			else
			{
				widget.SetActiveIcon(true);
				widget.SetIconSprite(titleIconPair.Value);
				widget.ScaleIconToFit();
			}
			
			// ResizeTitle runs in every non-null case, after the visibility of both the title and
			// the icon has been settled.
			widget.ResizeTitle();
		}

        public static void RefreshLabelTextAnimated (UILabel label, float hideDelay, float hideDuration, float showDelay, float showDuration, string newText)
        {
			// The current scale becomes the visible end of the hide tween. z is forced to 1 on
			// both ends, so only x and y shrink.
			Vector3 visibleScale = label.cachedTransform.localScale;
			Vector3 hiddenScale = Vector3.zero;

            visibleScale.z = hiddenScale.z = 1f;

			TweenScale tween_scale_1 = UITweener.Begin<TweenScale>(label.cachedGameObject, hideDuration);
			
			tween_scale_1.delay	= hideDelay;
			tween_scale_1.from = visibleScale;
			tween_scale_1.to = hiddenScale;
			tween_scale_1.method = UITweener.Method.EaseIn;

			// Once the label is hidden, this callback activates it, swaps in the text and lets
			// MakePixelPerfect recompute the scale. That new scale becomes the target of the show
			// tween, so the label grows to the size that fits the new text. The trailing true
			// makes the callback one-shot.
			EventDelegate.Add(tween_scale_1.onFinished, delegate()
			{
                NGUITools.SetActive(label.cachedGameObject, true);
                label.text = newText;

                label.MakePixelPerfect();

				visibleScale = label.cachedTransform.localScale;

				// The scale is put back to zero right after MakePixelPerfect, so the label does
				// not appear at full size before the show tween starts.
				label.cachedTransform.localScale = hiddenScale;

				TweenScale tween_scale_2 = UITweener.Begin<TweenScale>(label.cachedGameObject, showDuration);
				
				tween_scale_2.delay	= showDelay;
				tween_scale_2.from = hiddenScale;
				tween_scale_2.to = visibleScale;
				tween_scale_2.method = UITweener.Method.BounceIn;

                // Sampling at 0 applies the start scale immediately. The finished flag is true
                // only when both delay and duration are zero, so a zero-length tween counts as
                // already done.
                tween_scale_2.Sample(0f, (showDelay == 0.0f && showDuration == 0.0f));

			}, true);

            tween_scale_1.Sample(0f, (hideDelay == 0.0f && hideDuration == 0.0f));
        }
    }    
}
