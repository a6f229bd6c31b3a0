using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    /// <summary>
    /// Echoes the submitted statistics back; testHash matches the reply to its test.
    /// </summary>
    [Serializable]
    public class ConnectionTestResponse : RestResponse
    {
        /// <summary>  The arithmetical average ping to the server (ms) </summary>
        public float m;
        /// <summary>  The standard deviation of the ping</summary>
        public float d;
        /// <summary>  the coefficient of variation of the ping </summary>
        public float cv;
        /// <summary>  the minimum ping to the server </summary>
        public float min;
        /// <summary>  the maximum ping to the server </summary>
        public float max;
        /// <summary>  The exact hash of the test </summary>
        public int testHash;
        
        public ConnectionTestResponse() : base() {
        }

        public override string ToString()
        {
            return string.Format("ConnectionTestResponse m:{0} d:{1} cd:{2} mix:{3} max:{4} testHash:{5}",
                m, d, cv, min, max, testHash);
        }
    }
}
