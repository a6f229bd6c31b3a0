/*
 * Fills and animates one cell of an offer's reward table: Setup turns a RewardItem into a caption
 * and an icon, and ShowAppearanceAnimation pops the icon in and then fades the caption in. The
 * reward type decides which enum rewardEntityType is read as (money, weapon, skin or perk), and
 * only money shows the count. Icons come from the items atlas, except the remove-ads reward, which
 * uses the common atlas.
 */
using UnityEngine;
using Extensions;

/// <summary>
/// Контроллер для обертки иконки с текстом в таблице наград предложения
/// </summary>
public class OfferRewardCellUIController : MonoBehaviour
{
    [SerializeField]
    protected UIAtlas commonAtlas;
    [SerializeField]
    protected UIAtlas itemsAtlas;
    [SerializeField]
    protected Transform iconGroupTransform;
    [SerializeField]
    protected UISprite iconUISprite;
    [SerializeField]
    protected UILabel textUILabel;
    [SerializeField]
    protected Vector2 defaultIconSize = Vector2.zero;

    /// <summary>
    /// Настройка контроллера для отображения одной награды
    /// </summary>
    public void Setup(RewardItem rewardItem)
    {
        // Resetting to the items atlas first undoes a common atlas left by an earlier remove-ads
        // setup when the cell is reused.
        this.iconUISprite.atlas = this.itemsAtlas;

        // A reward type not listed here leaves the caption and sprite name as they were.
        switch (rewardItem.rewardType)
        {
            case ERewardType.MONEY:
                this.textUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", rewardItem.rewardEntityCount));
                this.iconUISprite.spriteName = ResourcesStrings.GetRenderedMoneySpriteName((EMoneyType)rewardItem.rewardEntityType);
                break;
            case ERewardType.WEAPON:
                this.textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedWeaponTitle((EWeaponType)rewardItem.rewardEntityType));
                this.iconUISprite.spriteName = ResourcesStrings.GetRenderedWeaponSpriteName((EWeaponType)rewardItem.rewardEntityType);
                break;
            case ERewardType.SKIN:
                this.textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedSkinTitle((ESkinType)rewardItem.rewardEntityType));
                this.iconUISprite.spriteName = ResourcesStrings.GetRenderedSkinSpriteName((ESkinType)rewardItem.rewardEntityType);
                break;
            case ERewardType.PERK:
                // Every perk reward shows the same generic caption; only the icon depends on the
                // perk.
                this.textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.LevelUp_NewAV));
                this.iconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName((EPerkType)rewardItem.rewardEntityType);
                break;
            case ERewardType.REMOVE_ADS:
                this.textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));
                this.iconUISprite.atlas = this.commonAtlas;
                this.iconUISprite.spriteName = ResourcesStrings.NoAdsRewardItem;
                break;
        }

        // The sprite goes back to the default size before ScaleToFit, so fitting starts from the
        // same bounds for every icon; flooring turns 63.9 into 63.
        this.iconUISprite.width = Mathf.FloorToInt(this.defaultIconSize.x);
        this.iconUISprite.height = Mathf.FloorToInt(this.defaultIconSize.y);
        this.iconUISprite.ScaleToFit();
        this.iconUISprite.color = Color.white;
    }
    /// <summary>
    /// Эффект появления ячейки на таблице
    /// </summary>
    public void ShowAppearanceAnimation(float duration, float delay)
    {
        var iconGroupTweenScale = UITweener.Begin<TweenScale>(this.iconGroupTransform.gameObject, duration);
        iconGroupTweenScale.delay = delay;
        iconGroupTweenScale.from = Vector3.zero;
        // Overshoots to 1.2 so the finish handler can settle the icon back to normal size.
        iconGroupTweenScale.to = Vector3.one * 1.2f;
        iconGroupTweenScale.method = UITweener.Method.EaseIn;
        iconGroupTweenScale.style = UITweener.Style.Once;
        // Reuses the same tweener for a second pass from its current 1.2 scale down to 1, over
        // four times the duration with EaseOut; one-shot keeps this handler from running again
        // when that pass ends.
        var backToNormalTweenScaleEvent = new EventDelegate(() => {
            iconGroupTweenScale.duration = duration * 4.0f;
            iconGroupTweenScale.delay = 0.0f;
            iconGroupTweenScale.from = iconGroupTweenScale.value;
            iconGroupTweenScale.to = Vector3.one;
            iconGroupTweenScale.method = UITweener.Method.EaseOut;
            iconGroupTweenScale.style = UITweener.Style.Once;
            iconGroupTweenScale.PlayForward();
        });
        backToNormalTweenScaleEvent.oneShot = true;
        iconGroupTweenScale.SetOnFinished(backToNormalTweenScaleEvent);
        iconGroupTweenScale.Sample(0.0f, false);

        // The caption starts half the delay later than the icon and finishes with it: with
        // duration 0.4 and delay 0.2 it waits 0.3 and fades over 0.3; with delay 1 and duration
        // 0.4 the fade length clamps to 0.
        float textLabelDelay = delay * 0.5f;
        var textAlphaTween = UITweener.Begin<TweenAlpha>(this.textUILabel.cachedGameObject, Mathf.Clamp(duration - textLabelDelay, 0.0f, duration));
        textAlphaTween.delay = delay + textLabelDelay;
        textAlphaTween.from = 0.0f;
        textAlphaTween.to = 1.0f;
        textAlphaTween.method = UITweener.Method.EaseIn;
        textAlphaTween.style = UITweener.Style.Once;
        textAlphaTween.Sample(0.0f, false);
    }
}
