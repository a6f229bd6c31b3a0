/*
 * Serializable settings for two layouts of the FFA death screen, default and bottom banner: a
 * scale factor and the transforms it targets, the 3D weapon camera's position and rect, and the
 * revive button's Y offset.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathUIManagerFFARedesign
{
	public Transform[] scalingGroupsForBottomBanner;

	public float scalingForBottomBanner = 0.85f;

	public Vector3 default3DWeaponCameraLocalPosition = Vector3.zero;

	public Rect default3DWeaponCameraRect = default(Rect);

	public Vector3 bottomBanner3DWeaponCameraLocalPosition = Vector3.zero;

	public Rect bottomBanner3DWeaponCameraRect = default(Rect);

	public float defaultReviveBtnOffsetYFFAPosition = -484f;

	public float bottomBannerReviveBtnOffsetYFFAPosition = -484f;
}
