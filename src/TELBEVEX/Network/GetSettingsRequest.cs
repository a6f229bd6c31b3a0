/*
 * Request for platform-specific settings that expects a SettingsResponse. The constructor maps the
 * Unity runtime platform to a numeric code, and GetURLParams sends that code with the access
 * token.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class GetSettingsRequest : RestRequest<SettingsResponse, ErrorResponse>
    {
        protected string access_token = string.Empty;
        /// <summary>
        /// The -1 default is overwritten on every constructor path by the switch below.
        /// </summary>
        protected int platform = -1;
        
        public GetSettingsRequest(
            string url, string httpMethod, float timeOut, 
            Action<SettingsResponse, ErrorResponse> callback, RestRequest<SettingsResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken, 
            string access_token, RuntimePlatform platform
        ) 
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;

            // iPhone maps to 1, Android to 2 and any other platform, such as the editor, to 0;
            // RuntimePlatform.Android, for example, yields platform=2.
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer: this.platform = 1; break;
                case RuntimePlatform.Android: this.platform = 2; break;
                default: this.platform = 0; break;
            }
        }

        protected override string GetURLParams()
        {
            // The getter's token, if a getter exists, replaces the stored token.
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            return string.Format("access_token={0}&platform={1}", access_token, platform);
        }
    }
}
