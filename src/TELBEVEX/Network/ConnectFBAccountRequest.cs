/*
 * Request that links a Facebook id, with a force flag, to the account named by the access token,
 * and returns an AccountResponse. ParseJson is overridden: when the standard parse yields no
 * account, it uses the account found under the existAccount key.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class ConnectFBAccountRequest : RestRequest<AccountResponse, ErrorResponse>
    {
        protected string access_token;
        protected string fbid;
        protected bool force;
        
        public ConnectFBAccountRequest(
            string url, string httpMethod, float timeOut, 
            Action<AccountResponse, ErrorResponse> callback, RestRequest<AccountResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken,
            string access_token, string fbid, bool force)
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;
            this.fbid = fbid;
            this.force = force;
        }
        
        protected override string GetURLParams() 
        {
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }
            
            // bool.ToString gives True or False, which is lowered here to true or false for the
            // query.
            return string.Format("access_token={0}&fbid={1}&force={2}", access_token, fbid, force.ToString().ToLower());
        }
        
        protected override void ParseJson(string data, out AccountResponse dataResponse, out ErrorResponse errorResponse)
        {
            base.ParseJson(data, out dataResponse, out errorResponse);
            
			// The existAccount fallback runs only when the base parse produced no data;
			// errorResponse keeps whatever the base parse set.
			if (dataResponse == null)
			{
				dataResponse = ParseJsonKey<AccountResponse>("existAccount", data);
			}
        }
    }
}
