/*
 * Holds the animator parameter names and the layer index used when driving human player animation.
 */
using UnityEngine;

public class HumanPlayerAnimatorConstants
{
    public static string WeaponVariableKey = "weaponType";
    public static string ChangeWeaponVariableKey = "changeWeapon";
    public static string ShootVariableKey = "shoot";
    public static string WeaponAimVariableKey = "weaponAim";
    public static int WeaponCareLayer = 1;
}
