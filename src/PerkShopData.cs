/*
 * A perk shop on top of ShopData. Its ShopItems hides the base list, keeping only perk rewards
 * sorted by ascending reward count, and GetShopItems narrows that to one perk type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PerkShopData : ShopData<PerkShopData>
{
    public List<ShopItem> ShopItems
    {
        // Items with a null reward are dropped, so the count sort below never reads a null reward.
        get { return shopItems.Where(i => i.reward != null && i.reward.rewardType == ERewardType.PERK).ToList(); }
    }

    public List<ShopItem> ShopItemsSortedByCount
    {
        get
        {
            var shopItemsSortedByCount = new List<ShopItem>(ShopItems);

            shopItemsSortedByCount.Sort((x, y) => ((int)x.reward.rewardEntityCount).CompareTo((int)y.reward.rewardEntityCount));

            return shopItemsSortedByCount;
        }
    }

    public List<ShopItem> GetShopItems(EPerkType perkType)
    {
        return ShopItemsSortedByCount.Where(i => i.reward != null && i.reward.rewardEntityType == (int)perkType).ToList();
    }
}
