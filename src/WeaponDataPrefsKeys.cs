using UnityEngine;

public static class WeaponDataPrefsKeys
{
    /// <summary>
    /// Saved-settings keys. A changed value loses what players stored under it.
    /// </summary>
    public const string Weapon = "wpn";
    public const string UnlockedWeapons = "uwns";
    public const string StartBoost = "wd_sb";
}
