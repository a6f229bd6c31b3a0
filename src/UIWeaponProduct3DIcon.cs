/*
 * Holds a reference to a premium effect object for a weapon's 3D icon.
 */
using UnityEngine;
using Extensions;

public class UIWeaponProduct3DIcon : MonoBehaviour
{
    public GameObject premiumFx;
}
