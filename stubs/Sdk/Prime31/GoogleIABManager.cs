// Stand-in for Prime31 Google billing: the events it raises, logged as they fire.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager
	{
		#region Events

		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		/// <summary>
		/// Never raised here either, so a failed inventory query cannot be seen; Prime31 raises it
		/// when the query fails.
		/// </summary>
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		#endregion

		#region Raising (by the GoogleIAB stand-in)

		internal static void RaiseBillingSupported()
		{
			Debug.Log("GoogleIABManager: billingSupportedEvent");
			if (billingSupportedEvent != null)
			{
				billingSupportedEvent();
			}
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Debug.Log("GoogleIABManager: queryInventorySucceededEvent(" + purchases.Count + " owned, " + skus.Count + " products)");
			if (queryInventorySucceededEvent != null)
			{
				queryInventorySucceededEvent(purchases, skus);
			}
		}

		internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
		{
			Debug.Log("GoogleIABManager: purchaseCompleteAwaitingVerificationEvent(" + purchaseData + ")");
			if (purchaseCompleteAwaitingVerificationEvent != null)
			{
				purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
			}
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			Debug.Log("GoogleIABManager: purchaseFailedEvent(" + error + ", " + response + ")");
			if (purchaseFailedEvent != null)
			{
				purchaseFailedEvent(error, response);
			}
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			Debug.Log("GoogleIABManager: consumePurchaseSucceededEvent(" + purchase + ")");
			if (consumePurchaseSucceededEvent != null)
			{
				consumePurchaseSucceededEvent(purchase);
			}
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			Debug.Log("GoogleIABManager: consumePurchaseFailedEvent(" + error + ")");
			if (consumePurchaseFailedEvent != null)
			{
				consumePurchaseFailedEvent(error);
			}
		}

		#endregion
	}
}
