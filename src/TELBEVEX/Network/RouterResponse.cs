/*
 * Serializable response holding a single host string, empty when unassigned, which ToString
 * prints.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class RouterResponse : RestResponse
    {
		public string host = string.Empty;

        public RouterResponse() : base() {
        }

        public override string ToString()
        {
            return string.Format("RouterResponse host:{0}", host);
        }
    }
}
