/*
 * Extends the NGUI button with an optional title and icon, a press sound and per-state sprite
 * sizes. SetState sizes the sprite on the tween target for the new state, and ResizeTitle gives
 * the title one of two widths depending on whether the icon is shown. In the editor outside play
 * mode ResizeTitle runs every frame, so layout changes show while editing. The other methods show,
 * hide or set the title and icon, and each does nothing when its part is missing.
 */
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIButtonExt : UIButton, ITitleIcon
{
    public UILabel title = null;
    public UISprite icon = null;

    public bool useDifferentSpriteSizes = false;
    public int titleWidthEnabledIcon = 100;
    public int titleWidthDisabledIcon = 100;

    public Vector2 pressedSpriteSize = Vector2.zero;
    public Vector2 normalSpriteSize = Vector2.zero;
    public Vector2 hoverSpriteSize = Vector2.zero;
    public Vector2 disabledSpriteSize = Vector2.zero;

    [SerializeField]
    protected bool playPressDefaultSound = true;

    private void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            this.ResizeTitle();
        }
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        // Plays only on press down, not on release.
        if (isPressed && this.playPressDefaultSound)
        {
            AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
        }
    }

    public override void SetState(UIButtonColor.State state, bool immediate)
    {
        base.SetState(state, immediate);
        // Resizing happens only when useDifferentSpriteSizes is set and the tween target carries a
        // UISprite.
        if (this.useDifferentSpriteSizes && this.tweenTarget != null)
        {
            var sprite = this.tweenTarget.GetComponent<UISprite>();
            if (sprite != null)
            {
                // A zero size for the current state falls through to the normal size: pressing
                // with pressedSpriteSize zero and normalSpriteSize (120, 40) sets 120 by 40; if
                // the normal size is zero too, the sprite keeps its size.
                if (state == State.Pressed && pressedSpriteSize != Vector2.zero)
                {
                    // The float sizes are truncated, so 40.7 becomes 40.
                    sprite.height = (int)pressedSpriteSize.y;
                    sprite.width = (int)pressedSpriteSize.x;
                }
                else if (state == State.Hover && hoverSpriteSize != Vector2.zero)
                {
                    sprite.height = (int)hoverSpriteSize.y;
                    sprite.width = (int)hoverSpriteSize.x;
                }
                else if (state == State.Disabled && disabledSpriteSize != Vector2.zero)
                {
                    sprite.height = (int)disabledSpriteSize.y;
                    sprite.width = (int)disabledSpriteSize.x;
                }
                else if (normalSpriteSize != Vector2.zero)
                {
                    sprite.height = (int)normalSpriteSize.y;
                    sprite.width = (int)normalSpriteSize.x;
                }
            }
        }
    }

    public void SetActive(bool active)
    {
        NGUITools.SetActive(this.gameObject, active);
    }

    /// <summary>
    /// Shows the button; alerts call it by name through Invoke to let it appear after a delay.
    /// </summary>
    public void Show()
    {
        SetActive(true);
    }

    public void SetActiveIcon(bool active)
    {
        if (this.icon != null)
        {
            NGUITools.SetActive(this.icon.gameObject, active);
        }
    }

    public void SetActiveTitle(bool active)
    {
        if (this.title != null)
        {
            NGUITools.SetActive(this.title.gameObject, active);
        }
    }

    public void SetIconSprite(string spriteName)
    {
        if (this.icon != null)
        {
            this.icon.spriteName = spriteName;
        }
    }

    public void ResizeTitle()
    {
        // Nothing changes unless the title is present and active; a target width of 0 or less also
        // leaves the title as it is.
        if (this.title != null && NGUITools.GetActive(this.title))
        {
            if (this.icon != null && NGUITools.GetActive(this.icon))
            {
                if (this.titleWidthEnabledIcon > 0)
                {
                    this.title.width = this.titleWidthEnabledIcon;
                }
            }
            else
            {
                if (this.titleWidthDisabledIcon > 0)
                {
                    this.title.width = this.titleWidthDisabledIcon;
                }
            }
        }

    }

    public void SetTitleText(string text)
    {
        if (this.title != null)
        {
            this.title.text = text;
        }
    }

    public void ScaleIconToFit()
    {
        if (this.icon != null)
        {
            this.icon.ScaleToFit();
        }
    }
}
