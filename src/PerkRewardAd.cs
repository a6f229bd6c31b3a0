/*
 * Serializable pairing of a perk type with an obscured count.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class PerkRewardAd
{
    public EPerkType perkType;

    public ObscuredInt count = 0;
}
