/*
 * Format string for per-perk count keys; formatting it with 3 gives "p_3_c".
 */
using UnityEngine;

public static class PerkItemPrefsKeys {
	public const string perkCountKeyFormat = "p_{0}_c";
}
