/*
 * Request that changes the account nickname and returns the updated AccountResponse. It sends the
 * access token and the nickname as URL parameters.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class ChangeNicknameRequest : RestRequest<AccountResponse, ErrorResponse>
    {
        protected string access_token;
        protected string nickname;
        
        public ChangeNicknameRequest(
            string url, string httpMethod, float timeOut, 
            Action<AccountResponse, ErrorResponse> callback, RestRequest<AccountResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken,
            string access_token, string nickname)
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;
            // The nickname is escaped once, at construction, so characters such as spaces or &
            // cannot break the query string built later.
            this.nickname = WWW.EscapeURL(nickname);
        }
        
        protected override string GetURLParams() 
        {
            // When a getter is supplied, its token replaces the constructor value on each call, so
            // a token refreshed after construction is still used.
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }
            
            return string.Format("access_token={0}&nickname={1}", access_token, nickname);
        }
    }
}
