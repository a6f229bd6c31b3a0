/*
 * Three location-awareness levels for ads: truncated, disabled or normal.
 */
using UnityEngine;

public enum MoPubLocationAwareness {
	TRUNCATED,
	DISABLED,
	NORMAL
}
