using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    /// <summary>
    /// false means the server did not both confirm and consume the purchase.
    /// </summary>
    [Serializable]
    public class CommitAndroidInAppPurchaseResponse : RestResponse
    {
        /// <summary>  Confirm and consume operations have been successfully performed with the transaction </summary>
        public bool success;
        
        public CommitAndroidInAppPurchaseResponse() : base() {
        }

        public override string ToString()
        {
            return string.Format("CommitAndroidInAppPurchaseResponse success:{0}",
                success);
        }
    }
}
