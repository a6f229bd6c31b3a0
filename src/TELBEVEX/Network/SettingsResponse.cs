using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class SettingsResponse : RestResponse
    {
        /// <summary> Platform that is currently in use. iOS - 1, Android - 2; </summary>
        public int platform;
        /// <summary> Is it used in production environment? </summary>
        public bool mixPanelOff = true;
        /// <summary> Is it used in development environment? </summary>
        public bool mixPanelDevOff = true;
        
        public SettingsResponse() : base() {
        }

        public override string ToString()
        {
            return string.Format("SettingsResponse platform:{0} mixPanelOff:{1} mixPanelDevOff:{2} ",
                platform, mixPanelOff, mixPanelDevOff);
        }
    }
}
