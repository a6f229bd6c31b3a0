/*
 * Seven ad screen anchors: three along the top, one centered, and three along the bottom.
 */
using UnityEngine;

public enum MoPubAdPosition {
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}
