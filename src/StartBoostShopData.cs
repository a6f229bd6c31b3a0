/*
 * Exposes, as a new list, only the inherited shop items whose reward is a weapon boost.
 */
using System.Collections.Generic;
using System.Linq;

public class StartBoostShopData : ShopData<StartBoostShopData>
{
	public List<ShopItem> ShopItems { get { return shopItems.Where(i => i.reward != null && i.reward.rewardType == ERewardType.WEAPON_BOOST).ToList(); } }
}
