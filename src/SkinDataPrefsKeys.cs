/*
 * Key strings for the current skin, the unlocked skins and the played skins.
 */
using UnityEngine;

public static class SkinDataPrefsKeys {
	public const string Skin = "skn";
	public const string UnlockedSkins = "usns";
	public const string PlayedSkins = "psns";
}
