/// <summary>
/// Bits combine: APP_METRICA | FB_ANALYTICS is 9. ALL (-1) has every bit set.
/// </summary>
[System.Flags]
public enum StatisticFlags {
	NONE = 0,
	APP_METRICA = 1 << 0,
	GOOGlE_ANALYTICS = 1 << 1,
	APPS_FLYER = 1 << 2,
	FB_ANALYTICS = 1 << 3,
	MIXPANEL = 1 << 4,

	ALL = -1
}
