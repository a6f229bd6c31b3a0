/*
 * Prefab-loaded singleton that exposes the serialized list of in-app purchase products.
 */
using UnityEngine;
using SyvaNix.Common;
using System.Collections.Generic;

public class InAppPurchaseShopData : PrefabSingletone<InAppPurchaseShopData>
{
	[SerializeField]
	protected List<InAppPurchaseProduct> inAppPurchaseProducts = new List<InAppPurchaseProduct>();

	#region Getters/Setters

	public static InAppPurchaseShopData Instance
	{
		get
		{
			return InAppPurchaseShopData.GetInstance("Prefabs/GameData/InAppPurchaseShopData");
		}
	}

	public List<InAppPurchaseProduct> InAppPurchaseProducts
	{
		get
		{
			return inAppPurchaseProducts;
		}
	}

	#endregion

}
