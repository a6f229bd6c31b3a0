// Stand-in for Prime31 Google billing: answers unpaid, and pays only when a test switches it on.
using System;
using System.Collections.Generic;
using System.Text.Json;
using SdkStandIns;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Init succeeds; the inventory lists the requested products at a placeholder price with no owned
	/// purchase; a purchase fails. After SetPaidForTests(true) a purchase completes with a purchase token
	/// that this stand-in issued, and stays owned until consumed. No key is made or checked.
	/// </summary>
	public static partial class GoogleIAB
	{
		private const string PlaceholderPrice = "$0.99";
		private const long PlaceholderPriceAmountMicros = 990000;
		private const string PlaceholderCurrencyCode = "USD";
		private const int BillingUnavailableResponse = 3;
		private const int ItemAlreadyOwnedResponse = 7;

		private static bool paidForTests = false;
		private static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

		/// <summary>
		/// For tests only: whether a purchase is paid. Off by default.
		/// </summary>
		public static void SetPaidForTests(bool paid)
		{
			Debug.Log("GoogleIAB: paid purchases (test switch): " + paid);
			paidForTests = paid;
			if (!paid)
			{
				ownedPurchases.Clear();
			}
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
			Debug.Log("GoogleIAB: setAutoVerifySignatures(" + shouldVerify + ")");
		}

		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB: init (the key is not checked)");
			SdkDriver.Later(() => GoogleIABManager.RaiseBillingSupported());
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("GoogleIAB: queryInventory(" + string.Join(", ", skus) + ")");

			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				skuInfos.Add(new GoogleSkuInfo
				{
					productId = sku,
					title = sku,
					price = PlaceholderPrice,
					priceAmountMicros = PlaceholderPriceAmountMicros,
					priceCurrencyCode = PlaceholderCurrencyCode
				});
			}
			List<GooglePurchase> purchases = new List<GooglePurchase>(ownedPurchases);

			SdkDriver.Later(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Debug.Log("GoogleIAB: purchaseProduct(" + sku + ")");

			if (!paidForTests)
			{
				SdkDriver.Later(() => GoogleIABManager.RaisePurchaseFailed("Billing stand-in: no payment is taken, the purchase of " + sku + " fails", BillingUnavailableResponse));
				return;
			}

			if (ownedPurchases.Exists(purchase => purchase.productId == sku))
			{
				SdkDriver.Later(() => GoogleIABManager.RaisePurchaseFailed("Item Already Owned: " + sku, ItemAlreadyOwnedResponse));
				return;
			}

			string purchaseData = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "orderId", "GPA.STANDIN-" + Guid.NewGuid().ToString("N").Substring(0, 16) },
				{ "packageName", Application.identifier },
				{ "productId", sku },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", developerPayload },
				{ "purchaseToken", IssuePurchaseToken() },
			});
			string signature = string.Empty;

			Dictionary<string, object> owned = purchaseData.dictionaryFromJson();
			owned["originalJson"] = purchaseData;
			owned["signature"] = signature;
			ownedPurchases.Add(new GooglePurchase(owned));

			SdkDriver.Later(() => GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchaseData, signature));
		}

		public static void consumeProduct(string sku)
		{
			Debug.Log("GoogleIAB: consumeProduct(" + sku + ")");

			GooglePurchase purchase = ownedPurchases.Find(owned => owned.productId == sku);
			if (purchase == null)
			{
				SdkDriver.Later(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
				return;
			}

			ownedPurchases.Remove(purchase);
			SdkDriver.Later(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
		}
	}
}
