/*
 * Serializable error payload from the REST service, which ToString prints on a single line.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class ErrorResponse : RestResponse
    {
        public string exception = string.Empty;
        public string path = string.Empty;
        /// <summary>
        /// Defaults to -1 when no code is assigned, while the string fields default to empty.
        /// </summary>
        public long code = -1;
        public string error = string.Empty;
        public string message = string.Empty;
        public string type = string.Empty;
        /// <summary>
        /// Timestamp and status are kept as raw strings and are not parsed.
        /// </summary>
        public string timestamp = string.Empty; 
        public string status = string.Empty;
        
        public ErrorResponse() : base() {
        }
        
        public override string ToString()
        {
            return string.Format("ErrorResponse exception:{0} path:{1} code:{2} error:{3} message:{4} type:{5} timestamp:{6} status:{7}", 
                exception, path, code, error, message, type, timestamp, status);
        }
    }
}
