/*
 * Serializable respawn button Y anchor offsets for the default and bottom-banner death layouts.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathUIManagerSBRedesign
{
	public float defaultRespawnBtnAnchorOffsetY = -484f;

	public float bottomBannerRespawnBtnAnchorOffsetY;
}
