/*
 * Serializable account data returned by the REST service; ToString formats every field into one
 * line.
 */
using System;
using UnityEngine;

namespace TELBEVEX.Network
{
    [Serializable]
    public class AccountResponse : RestResponse
    {
        public int id;
        public int experience;
        public int level;
        public int max_health;
        /// <summary>
        /// Both level-experience values default to -1 and keep it when nothing assigns them, unlike
        /// the other int fields, which stay 0.
        /// </summary>
        public int cur_lvl_exp = -1;
        public int next_lvl_exp = -1;
        public string nickname = string.Empty;
        public string facebookId = string.Empty;
        public string deviceId = string.Empty;
        
        public AccountResponse() : base() {
        }
        
        public override string ToString()
        {
            return string.Format("AccountResponse id:{0} level:{1} experience:{2} cur_lvl_exp:{3} next_lvl_exp:{4} nickname:{5} deviceId:{6} facebookId:{7}, max_health:{8}", 
                id, level, experience, cur_lvl_exp, next_lvl_exp, nickname, deviceId, facebookId, max_health);
        }
    }
}
