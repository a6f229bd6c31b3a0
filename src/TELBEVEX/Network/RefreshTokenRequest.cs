/*
 * Request that exchanges a refresh token for new tokens. It sends the client id, client secret and
 * refresh token as URL parameters and expects an AuthResponse.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class RefreshTokenRequest : RestRequest<AuthResponse, ErrorResponse>
    {
        protected string client_id;
        protected string client_secret;
        protected string refresh_token;
        
        public RefreshTokenRequest(
            string url, string httpMethod, float timeOut, 
            Action<AuthResponse, ErrorResponse> callback, RestRequest<AuthResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken, 
            string client_id, string client_secret, string refresh_token
        ) 
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.client_id = client_id;
            this.client_secret = client_secret;
            this.refresh_token = refresh_token;
        }
        
        /// <summary>
        /// Does not consult GetAccessToken. All three values are fixed at construction, so every
        /// call returns the same string.
        /// </summary>
        protected override string GetURLParams() 
        {
            return string.Format("client_id={0}&client_secret={1}&refresh_token={2}", client_id, client_secret, refresh_token);
        }
    }
}
