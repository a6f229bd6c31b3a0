/*
 * Serializable base for the response types; ToString reports EmptyResponse unless a subclass
 * overrides it.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class RestResponse
    {
        public RestResponse() {
        }
        
        public override string ToString()
        {
            return string.Format("EmptyResponse");
        }
    }
}
