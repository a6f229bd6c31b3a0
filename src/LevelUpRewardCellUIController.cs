/*
 * Presents one level-up reward as an icon plus a short colored label, and animates it in. Setup
 * picks the presentation by reward type. Money, perk and lives use the 2D sprite, sized to
 * defaultIconSize and fitted. Weapons hide the sprite and show a 3D model through the prefab
 * instance on the 3D alert-view layer. Each listed type switches the other icon kind off, so a
 * reused cell shows only one. ShowAppearanceAnimation pops the icon group past full size and lets
 * it settle, and fades the label in so the fade finishes with the icon's pop.
 */
using Extensions;
using UnityEngine;


/// <summary>
/// The controller for the UI LevelUp reward item representation (weapon/perk/money/hp). It consist of icon and reward description.
/// The icon can be a 2d or 3d objects and a custom animation can be played for both of them.
/// </summary>
public class LevelUpRewardCellUIController : MonoBehaviour
{
    #region Variables

    [SerializeField] protected Transform iconGroupTransform;
    [SerializeField] protected PrefabInstance model3dPrefabInstance;
    [SerializeField] protected UISprite iconUISprite;
    [SerializeField] protected UILabel textUILabel;
    [SerializeField] protected Vector2 defaultIconSize = Vector2.zero;
    [SerializeField] protected Color currencyColor = Color.white;
    [SerializeField] protected Color currencyEffectColor = Color.white;
    [SerializeField] protected Color weaponColor = Color.white;
    [SerializeField] protected Color weaponEffectColor = Color.white;
    [SerializeField] protected Color perkColor = Color.white;
    [SerializeField] protected Color perkEffectColor = Color.white;
    [SerializeField] protected Color maxHPColor = Color.white;
    [SerializeField] protected Color maxHPEffectColor = Color.white;
    #endregion

    #region Methods

    /// <summary>
    /// Setup the cell with appropriate content (icon/description) based on the reward entity type (Weapon/Perk/Currency/HP)
    /// </summary>
    public void Setup(RewardItem rewardItem)
    {
        // A reward type that is not listed leaves the cell exactly as the previous Setup left it.
        switch (rewardItem.rewardType)
        {
            case ERewardType.MONEY:
                {
                    NGUITools.SetActive(model3dPrefabInstance.CachedGameObject, false);
                    // Money and lives show the count with a plus sign, for example +250; weapons
                    // and perks show a localized caption instead.
                    textUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", rewardItem.rewardEntityCount));
                    textUILabel.color = currencyColor;
                    textUILabel.effectColor = currencyEffectColor;

                    NGUITools.SetActive(iconUISprite.cachedGameObject, true);
                    // rewardEntityType is read as a money type here and as a weapon or perk type
                    // in the other cases, so its meaning depends on rewardType.
                    iconUISprite.spriteName = ResourcesStrings.GetMoneyIconPrefabPath((EMoneyType)rewardItem.rewardEntityType);
                    // The size is reset from defaultIconSize before fitting so an earlier sprite's
                    // size does not carry over; FloorToInt drops fractions, so 64.7 becomes 64.
                    iconUISprite.width = Mathf.FloorToInt(defaultIconSize.x);
                    iconUISprite.height = Mathf.FloorToInt(defaultIconSize.y);
                    iconUISprite.ScaleToFit(true);
                    // A white tint leaves the sprite's own colors unchanged.
                    iconUISprite.color = Color.white;

                    break;
                }
            case ERewardType.WEAPON:
                {
                    NGUITools.SetActive(iconUISprite.cachedGameObject, false);
                    textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.LevelUp_NewAV));
                    textUILabel.color = weaponColor;
                    textUILabel.effectColor = weaponEffectColor;

                    NGUITools.SetActive(model3dPrefabInstance.CachedGameObject, true);
                    model3dPrefabInstance.PrefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath((EWeaponType)rewardItem.rewardEntityType);
                    // SetLayer moves the instance's object and all of its current children onto
                    // LAYER_UIALERTVIEW3D_INDEX.
                    NGUITools.SetLayer(model3dPrefabInstance.CachedGameObject, LayerManager.LAYER_UIALERTVIEW3D_INDEX);
                    break;
                }
            case ERewardType.PERK:
                {
                    NGUITools.SetActive(model3dPrefabInstance.CachedGameObject, false);
                    textUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.LevelUp_NewAV));
                    textUILabel.color = perkColor;
                    textUILabel.effectColor = perkEffectColor;

                    NGUITools.SetActive(iconUISprite.cachedGameObject, true);
                    iconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName((EPerkType)rewardItem.rewardEntityType);
                    iconUISprite.width = Mathf.FloorToInt(defaultIconSize.x);
                    iconUISprite.height = Mathf.FloorToInt(defaultIconSize.y);
                    iconUISprite.ScaleToFit(true);
                    iconUISprite.color = Color.white;

                    break;
                }
            case ERewardType.LIVES:
                {
                    NGUITools.SetActive(model3dPrefabInstance.CachedGameObject, false);
                    textUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", rewardItem.rewardEntityCount));
                    textUILabel.color = maxHPColor;
                    textUILabel.effectColor = maxHPEffectColor;

                    NGUITools.SetActive(iconUISprite.cachedGameObject, true);
                    // Lives use one fixed sprite instead of one picked by rewardEntityType.
                    iconUISprite.spriteName = ResourcesStrings.MaxHealthIconSpriteName;
                    iconUISprite.width = Mathf.FloorToInt(defaultIconSize.x);
                    iconUISprite.height = Mathf.FloorToInt(defaultIconSize.y);
                    iconUISprite.ScaleToFit(true);
                    iconUISprite.color = Color.white;

                    break;
                }
        }
    }

    /// <summary>
    /// Play show up animation for the icon and reward description.
    /// </summary>
    public void ShowAppearanceAnimation(float duration, float delay)
    {
        TweenScale iconGroupTweenScale = UITweener.Begin<TweenScale>(iconGroupTransform.gameObject, duration);
        iconGroupTweenScale.delay = delay;
        iconGroupTweenScale.from = Vector3.zero;
        iconGroupTweenScale.to = Vector3.one * 1.5f;
        iconGroupTweenScale.method = UITweener.Method.EaseIn;
        iconGroupTweenScale.style = UITweener.Style.Once;
        // When the pop finishes, the same tween is reconfigured to ease from the scale it reached
        // back to 1 over four times the duration, and is played forward; oneShot stops this
        // callback from running again after the settle. With a duration of 0.2 the pop takes 0.2 s
        // and the settle 0.8 s.
        iconGroupTweenScale.SetOnFinished(new EventDelegate(() =>
        {
            iconGroupTweenScale.duration = duration*4;
            iconGroupTweenScale.delay = 0;
            iconGroupTweenScale.from = iconGroupTweenScale.value;
            iconGroupTweenScale.to = Vector3.one;
            iconGroupTweenScale.method = UITweener.Method.EaseOut;
            iconGroupTweenScale.style = UITweener.Style.Once;
            iconGroupTweenScale.PlayForward();
        }) { oneShot = true });
        // Sampling at 0 shrinks the icon group to nothing at once, keeping it hidden during the
        // delay.
        iconGroupTweenScale.Sample(0, false);

        // The label waits an extra half of delay, and its fade is shortened by the same amount, so
        // it ends at delay + duration like the icon's pop. For example, a delay of 0.2 and a
        // duration of 0.2 give a 0.1 s fade from 0.3 s to 0.4 s. If half the delay exceeds the
        // duration, the clamp makes the fade 0 long and the label appears at 1.5 times delay.
        float textLabelDelay = delay * 0.5f;
        TweenAlpha textAlphaTween = UITweener.Begin<TweenAlpha>(textUILabel.cachedGameObject, Mathf.Clamp(duration - textLabelDelay, 0f, duration));
        textAlphaTween.delay = delay + textLabelDelay;
        textAlphaTween.from = 0;
        textAlphaTween.to = 1;
        textAlphaTween.method = UITweener.Method.EaseIn;
        textAlphaTween.style = UITweener.Style.Once;
        // Sampling at 0 makes the label transparent right away, so it stays hidden until its fade
        // starts.
        textAlphaTween.Sample(0, false);
    }
    #endregion
}
