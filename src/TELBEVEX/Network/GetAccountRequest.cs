/*
 * Request that fetches the current account as an AccountResponse, sending only the access token as
 * a URL parameter.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class GetAccountRequest : RestRequest<AccountResponse, ErrorResponse>
    {
        protected string access_token;
        
        public GetAccountRequest(
            string url, string httpMethod, float timeOut, 
            Action<AccountResponse, ErrorResponse> callback, RestRequest<AccountResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken, string access_token
        ) 
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;
        }
        
        protected override string GetURLParams ()
        {
            // A token getter, when given, replaces the constructor token each time the parameters
            // are built.
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }
            
            return string.Format("access_token={0}", access_token);
        }
    }
}
