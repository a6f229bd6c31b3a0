/*
 * Holds a weapon image and the offset the level-up alert slides it in from.
 */
using UnityEngine;

[System.Serializable]
public class WeaponAnimationData {

    public Transform weaponTransform;
    public Vector3 defaultWeaponPosition = Vector3.zero;

}
