/*
 * Returns only inherited shop items whose reward is a weapon, as a new list.
 */
using System.Collections.Generic;
using System.Linq;

public class WeaponShopData : ShopData<WeaponShopData>
{
	public List<ShopItem>	ShopItems
	{
		get { return shopItems.Where(i => (i.reward != null && i.reward.rewardType == ERewardType.WEAPON)).ToList(); }
	}
}
