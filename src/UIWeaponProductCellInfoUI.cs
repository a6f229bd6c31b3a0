using UnityEngine;

/// <summary>
/// Inspector references for UIWeaponProductCell. The cell uses them without null checks.
/// </summary>
public  class UIWeaponProductCellInfoUI : MonoBehaviour{
    public UILabel weaponNameLabel;
    public UISprite signSprite;
    public UIIconTitleWidget weaponIcontitleWidget;
    public UISprite selectedFrameSprite;
    //required lvl group
    public Transform requiredLvlGroupTransform;
    public UILabel requiredLvlTitleUILabel;
    //no ads group
    public Transform noAdsGroupTransform;
    public UILabel noAdsTitleUILabel;
}
