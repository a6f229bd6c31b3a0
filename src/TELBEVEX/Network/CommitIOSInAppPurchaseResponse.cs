using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    /// <summary>
    /// Same meaning as the Android reply, for App Store purchases.
    /// </summary>
    [Serializable]
    public class CommitIOSInAppPurchaseResponse : RestResponse
    {
        /// <summary>  Confirm and consume operations have been successfully performed with the transaction </summary>
        public bool success;
        
        public CommitIOSInAppPurchaseResponse() : base() {
        }

        public override string ToString()
        {
            return string.Format("CommitiOSInAppPurchaseResponse success:{0}",
                success);
        }
    }
}
