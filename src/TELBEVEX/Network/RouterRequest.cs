/*
 * Request for a RouterResponse that passes null as the token getter and overrides no parameter or
 * body method, so RestRequest's own versions apply.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class RouterRequest : RestRequest<RouterResponse, ErrorResponse>
    {
		public RouterRequest(string url, string httpMethod, float timeOut, Action<RouterResponse, ErrorResponse> callback) 
            : base(url, httpMethod, timeOut, callback, null)
        {
        }
    }
}
