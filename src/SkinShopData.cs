/*
 * Exposes, as a new list, only the inherited shop items whose reward is a skin.
 */
using System.Collections.Generic;
using System.Linq;

public class SkinShopData : ShopData<SkinShopData>
{
    public List<ShopItem> ShopItems { get { return shopItems.Where(i => i.reward != null && i.reward.rewardType == ERewardType.SKIN).ToList(); } }
}
