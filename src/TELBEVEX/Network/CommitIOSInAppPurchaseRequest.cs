/*
 * Request that commits an iOS in-app purchase. The access token travels in the URL and the
 * transaction receipt in a UTF-8 JSON body, and the result is a CommitIOSInAppPurchaseResponse or
 * an ErrorResponse.
 */
using System;
using System.Text;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class CommitIOSInAppPurchaseRequest : RestRequest<CommitIOSInAppPurchaseResponse, ErrorResponse>
    {
        protected string access_token = string.Empty;
        protected string productId;
        protected string transactionId;
        protected string transactionReceipt;

        public CommitIOSInAppPurchaseRequest(
            string url, string httpMethod, float timeOut,
            Action<CommitIOSInAppPurchaseResponse, ErrorResponse> callback, RestRequest<CommitIOSInAppPurchaseResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken,
            string access_token, string transactionReceipt
        )
            : base(url, httpMethod, timeOut, callback, getAccessToken)	
        {
            this.access_token = access_token;
            this.transactionReceipt = transactionReceipt;
        }
        
        protected override string GetURLParams()
        {
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            // Only the token is sent in the query; the receipt reaches the server through
            // GetRequestBody.
            return string.Format("access_token={0}", access_token);
        }

        protected override byte[] GetRequestBody()
        {
            // Doubled braces are literal in string.Format, so a receipt R yields {"receipt":"R"}
            // with R inserted as given.
            string json = string.Format("{{\"receipt\":\"{0}\"}}", transactionReceipt);
            return Encoding.UTF8.GetBytes(json);
        }
    }
}
