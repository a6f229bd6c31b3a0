/*
 * Generic base for shop prefab singletons. Instance loads the prefab at Prefabs/GameData/ followed
 * by the type name, for example PerkShopData, and ShopItems returns a copy of the item list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopData<T> : PrefabSingletone<T> where T : Component
{
    [SerializeField]
    protected List<ShopItem> shopItems = new List<ShopItem>();

    #region Static Methods

    public static T Instance
    {
        get { return GetInstance("Prefabs/GameData/" + typeof(T)); }
    }

    #endregion

    #region Properties

    public List<ShopItem> ShopItems
    {
        get { return shopItems.ToList(); }
    }

    #endregion

    public ShopItem GetSufficientShopItem(int rewardId)
    {
        return GetSufficientShopItem(this.shopItems, rewardId);
    }


    protected ShopItem GetSufficientShopItem(List<ShopItem> collectionForSearch, int rewardId)
    {
        if (collectionForSearch != null)
        {
            // Returns the first item whose reward entity id matches, without comparing reward
            // types; gives null for a null list or when nothing matches.
            return collectionForSearch.FirstOrDefault(i => i.reward.rewardEntityType == rewardId);
        }
        return null;
    }
}
