/*
 * Authentication request whose result is an AuthResponse or an ErrorResponse. It sends client
 * credentials plus either a device id or a Facebook id, with optional locale fields, as URL
 * parameters. The constructor stores each value and passes the transport settings to RestRequest.
 * GetURLParams builds the query from the stored values and never uses an access token, unlike most
 * other requests.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class AuthRequest : RestRequest<AuthResponse, ErrorResponse>
    {
        protected string client_id;
        protected string client_secret;
        protected string udid;
        protected string fbid;
        protected string location_country_code;
        protected string language_country_code;
        protected string language; 
        
		public AuthRequest(
			string url, string httpMethod, float timeOut, 
			Action<AuthResponse, ErrorResponse> callback, RestRequest<AuthResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken, 
			string client_id, string client_secret, string udid, string fbid, string location_country_code, string language_country_code, string language
		)
			: base(url, httpMethod, timeOut, callback, getAccessToken)
		{
			this.client_id = client_id;
			this.client_secret = client_secret;
			this.udid = udid;
			this.fbid = fbid;
			this.location_country_code = location_country_code;
			this.language_country_code = language_country_code;
			this.language = language;
        }

		protected override string GetURLParams() {
			string result = string.Format("client_id={0}&client_secret={1}", client_id, client_secret);
			// A non-empty fbid wins over udid and only one of them is sent. For example, a null
			// fbid with udid abc appends &udid=abc.
			result += string.IsNullOrEmpty(fbid) ? "&udid="+udid : "&fbid="+fbid;
			// Each optional locale field is appended only when non-empty, so a call with all three
			// empty ends right after the id parameter.
			result += string.IsNullOrEmpty(location_country_code) ? string.Empty : "&location_country_code="+location_country_code;
			result += string.IsNullOrEmpty(language_country_code) ? string.Empty : "&language_country_code="+language_country_code;
			result += string.IsNullOrEmpty(language) ? string.Empty : "&language="+language;
			return result;
		}
    }
}
