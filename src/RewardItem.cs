/*
 * A reward made of a type, an entity id and a count, which Claim applies to the matching game
 * data. rewardEntityType is an int read as a weapon, skin, money or perk enum depending on
 * rewardType.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RewardItem
{
    public ERewardType  rewardType;

    public int          rewardEntityType;

    public ObscuredInt  rewardEntityCount = 0;

    /// <summary>
    /// The new object gets its own copies of the three field values.
    /// </summary>
    public RewardItem(RewardItem reward)
    {
        rewardType = reward.rewardType;
        rewardEntityType = reward.rewardEntityType;
        rewardEntityCount = reward.rewardEntityCount;
    }

    public RewardItem()
    {
        
    }

    public void Claim()
    {
        switch (rewardType)
        {
            // Only the start boost weapon is set; rewardEntityCount is not used here, nor for SKIN
            // and WEAPON.
            case ERewardType.WEAPON_BOOST:
                WeaponData.Instance.StartBoostWeaponType = ((EWeaponType)rewardEntityType);
                break;
            case ERewardType.MONEY:
                // Money ids other than SOFT and HARD add nothing.
                if (rewardEntityType == (int)EMoneyType.SOFT) { UserData.Instance.SoftMoneyCount += rewardEntityCount; }
                if (rewardEntityType == (int)EMoneyType.HARD) { UserData.Instance.HardMoneyCount += rewardEntityCount; }
                break;
            case ERewardType.SKIN:
                SkinData.Instance.UnlockSkin((ESkinType)rewardEntityType);
                break;
            case ERewardType.WEAPON:
                WeaponData.Instance.UnlockWeapon((EWeaponType)rewardEntityType);
                break;
            case ERewardType.PERK:
                var perk = PerkData.Instance.GetPerk((EPerkType)rewardEntityType);
                // A perk type unknown to PerkData is skipped without an error.
                if (perk != null) { perk.Count += rewardEntityCount; }
                break;
            case ERewardType.REMOVE_ADS:
                if (AdsData.Instance.CanShowInterstitialOrBanner)
                {
                    AdsData.Instance.CanShowInterstitialOrBanner = false;
                }
                break;
            default:
                SyvaNix.Common.LogWraper.LogError("ERROR: Reward:Claim() Not implemented rewardType: " + rewardType);
                break;
        }
    }
}
