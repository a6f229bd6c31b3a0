/*
 * Serializable token payload from authentication or a token refresh: access and refresh tokens,
 * token type, scope and expires_in.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class AuthResponse : RestResponse
    {
        /// <summary>
        /// Stays 0 when unassigned, while the string fields start empty rather than null.
        /// </summary>
        public int expires_in;
        public string access_token = string.Empty;
        public string token_type = string.Empty;
        public string refresh_token = string.Empty;
        public string scope = string.Empty;
        
        public AuthResponse() : base() {
        }
        
        public override string ToString()
        {
            return string.Format("AuthResponse token:{0} refresh_token:{1} scope:{2} token_type:{3} expires_in:{4}",
                access_token, refresh_token, scope, token_type, expires_in);
        }
    }
}
