/*
 * Request that commits an Android in-app purchase. It sends the access token, product id and
 * purchase token as URL parameters and expects a CommitAndroidInAppPurchaseResponse or an
 * ErrorResponse.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class CommitAndroidInAppPurchaseRequest : RestRequest<CommitAndroidInAppPurchaseResponse, ErrorResponse>
    {
        protected string access_token = string.Empty;
        protected string productId;
        protected string purchaseToken;

        public CommitAndroidInAppPurchaseRequest(
            string url, string httpMethod, float timeOut,
            Action<CommitAndroidInAppPurchaseResponse, ErrorResponse> callback, RestRequest<CommitAndroidInAppPurchaseResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken,
            string access_token, string productId, string purchaseToken
        )
            : base(url, httpMethod, timeOut, callback, getAccessToken)	
        {
            this.access_token = access_token;
            this.productId = productId;
            this.purchaseToken = purchaseToken;
        }
        
        protected override string GetURLParams()
        {
            // When a getter is given, its token replaces the constructor value before the query is
            // built.
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            // The purchaseToken field goes out under the key purchase_token, while productId keeps
            // its own spelling as a key.
            return string.Format("access_token={0}&productId={1}&purchase_token={2}", access_token, productId, purchaseToken);
        }
    }
}
