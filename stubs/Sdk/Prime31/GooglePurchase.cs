// Stand-in for Prime31 Google billing: a purchase as the store reports it.
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string purchaseToken;
		public string signature;
		public string originalJson;

		/// <summary>
		/// Keeps four keys; Prime31's GooglePurchase also reads orderId, purchaseTime,
		/// purchaseState and others.
		/// </summary>
		public GooglePurchase(Dictionary<string, object> dict)
		{
			productId = Read(dict, "productId");
			purchaseToken = Read(dict, "purchaseToken");
			signature = Read(dict, "signature");
			originalJson = Read(dict, "originalJson");
		}

		private static string Read(Dictionary<string, object> dict, string key)
		{
			object value;
			return dict != null && dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, purchaseToken: {1}", productId, purchaseToken);
		}
	}
}
