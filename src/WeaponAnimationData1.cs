/*
 * Holds a weapon's transform with its default position, initially the origin.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAnimationData1
{
    public Transform weaponTransform;

    public Vector3 defaultWeaponPosition = Vector3.zero;
}
