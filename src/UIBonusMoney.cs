/*
 * Shows a bonus-money popup: InstantiateUIBonusMoney clones a template, activates the clone and
 * places it where the template sits, and ShowBonusMoney writes "+amount" and sets the sprite name
 * for the money type.
 */
using UnityEngine;
using Extensions;

public class UIBonusMoney : CachedMonoBehaviour
{
    [SerializeField]
    protected UILabel bonusMoneyLabel = null;
    [SerializeField]
    protected UISprite bonusMoneySprite= null;

    public static UIBonusMoney InstantiateUIBonusMoney(UIBonusMoney basePrefab)
    {
        var uiBonusMoney = GameObject.Instantiate(basePrefab.gameObject).GetComponent<UIBonusMoney>();
        
        NGUITools.SetActive(uiBonusMoney.gameObject, true);
        uiBonusMoney.CachedTransform.parent = basePrefab.CachedTransform.parent;
        // The local position, scale and rotation are copied after reparenting, because assigning
        // the parent keeps the world pose and so changes the local values.
        uiBonusMoney.CachedTransform.localPosition = basePrefab.CachedTransform.localPosition;
        uiBonusMoney.CachedTransform.localScale = basePrefab.CachedTransform.localScale;
        uiBonusMoney.CachedTransform.localEulerAngles = basePrefab.CachedTransform.localEulerAngles;

        return uiBonusMoney;
    }

    public void ShowBonusMoney(EMoneyType moneyType, int amount)
    {
        this.bonusMoneyLabel.InitializeLabelWithTextSafely(string.Format("+{0}", amount));
        this.bonusMoneySprite.spriteName = ResourcesStrings.GetMoneyIconPrefabPath(moneyType);
    }
}
