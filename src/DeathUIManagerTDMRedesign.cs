/*
 * Serializable settings pairing default and bottom-banner values for the TDM death screen: the
 * respawn button's Y anchor offset, a scale factor with its target transforms, and 3D weapon
 * camera placement.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathUIManagerTDMRedesign
{
	public float defaultRespawnBtnAnchorOffsetY = -484f;

	public float bottomBannerRespawnBtnAnchorOffsetY;

	public float scalingForBottomBanner = 0.85f;

	public Transform[] scalingGroupsForBottomBanner;

	public Vector3 default3DWeaponCameraLocalPosition = Vector3.zero;

	public Rect default3DWeaponCameraRect = default(Rect);

	public Vector3 bottomBanner3DWeaponCameraLocalPosition = Vector3.zero;

	public Rect bottomBanner3DWeaponCameraRect = default(Rect);
}
