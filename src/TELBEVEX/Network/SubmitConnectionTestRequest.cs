/*
 * Request that submits connection test statistics and expects a ConnectionTestResponse. It sends
 * the access token, testHash, m, d, cv, min and max as URL parameters.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class SubmitConnectionTestRequest : RestRequest<ConnectionTestResponse, ErrorResponse>
    {
        protected string access_token = string.Empty;
        protected int testHash;
        /// <summary>
        /// These statistics are held as double here, while ConnectionTestResponse declares float
        /// fields of the same names.
        /// </summary>
        protected double m;
        protected double d;
        protected double cv;
        protected double min;
        protected double max;

        public SubmitConnectionTestRequest(
            string url, string httpMethod, float timeOut,
            Action<ConnectionTestResponse, ErrorResponse> callback, RestRequest<ConnectionTestResponse, ErrorResponse>.GetAccessTokenDelegate getAccessToken,
            string access_token, int testHash, double m, double d, double cv, double min, double max
        )
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;
            this.testHash = testHash;
            this.m = m;
            this.d = d;
            this.cv = cv;
            this.min = min;
            this.max = max;
            
            // Turns off the base-class handleResponseWithErrors flag for this request type only.
            handleResponseWithErrors = false;
        }
        
        protected override string GetURLParams()
        {
            // A supplied getter's token replaces the constructor value before formatting.
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            // Doubles are formatted with the invariant culture, so the decimal
            // separator is always a period.
            return string.Format(CultureInfo.InvariantCulture, "access_token={0}&testHash={1}&m={2}&d={3}&cv={4}&min={5}&max={6}", access_token, testHash, m, d, cv, min, max);
        }
    }
}
