/*
 * Format string for per-slot perk keys; formatting it with 2 gives "s_2_p".
 */
using UnityEngine;

public static class PerkSlotPrefsKeys {
	public const string currPerkKeyFormat = "s_{0}_p";
}
