/// <summary>
/// Bits combine: APP_METRICA | FACEBOOK is 9. ALL (-1) has every bit set.
/// </summary>
[System.Flags]
public enum StatisticFlags {
	NONE = 0,
	APP_METRICA = 1 << 0,
	GoogleEventEssential = 1 << 1,
	AppsFlyer = 1 << 2,
	FACEBOOK = 1 << 3,
	MIXPANEL = 1 << 4,

	ALL = -1
}
