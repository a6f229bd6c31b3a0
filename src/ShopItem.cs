/*
 * A purchasable reward with a price in soft or hard money.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class ShopItem
{
    public RewardItem   reward;

    public string       title = string.Empty;

    public EMoneyType   moneyType = EMoneyType.SOFT;

    public ObscuredInt  price = 0;

    public ShopItem(int price, string title, EMoneyType moneyType)
    {
        this.title      = title;
        this.price      = price;
        this.moneyType  = moneyType;
    }

    public virtual void Purchase()
    {
        // Deducts the price from the chosen money type, or nothing for other types, then passes
        // the reward to UserData.Instance.Claim.
        if (moneyType == EMoneyType.SOFT)
        {
            UserData.Instance.SoftMoneyCount -= price;
        }
        else if (moneyType == EMoneyType.HARD)
        {
            UserData.Instance.HardMoneyCount -= price;
        }

        UserData.Instance.Claim(reward);
    }
}
