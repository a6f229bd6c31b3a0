/*
 * Holds the key string for the date a free gift becomes available.
 */
using UnityEngine;

public static class FreeGiftDataPrefsKeys {
	public const string FreeGiftAvailableDate = "fgd";
}
