// Stand-in for Prime31 Google billing: the purchase tokens it issued, which the REST backend stand-in checks.
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Prime31
{
	public static partial class GoogleIAB
	{
		private static readonly object tokensSync = new object();
		private static readonly HashSet<string> issuedPurchaseTokens = new HashSet<string>();

		/// <summary>
		/// True only for a purchase token that a paid purchase of this stand-in issued.
		/// </summary>
		public static bool IsIssuedPurchaseToken(string purchaseToken)
		{
			lock (tokensSync)
			{
				return purchaseToken != null && issuedPurchaseTokens.Contains(purchaseToken);
			}
		}

		private static string IssuePurchaseToken()
		{
			string purchaseToken = RandomNumberGenerator.GetHexString(40, true);
			lock (tokensSync)
			{
				issuedPurchaseTokens.Add(purchaseToken);
			}
			return purchaseToken;
		}
	}
}
