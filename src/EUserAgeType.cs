/// <summary>
/// Saved as an int in the "uar" pref. NotSetUp is 0; the bands are 1..4, the questionnaire's
/// answer index and the end of its localization keys.
/// </summary>
public enum EUserAgeType
{
	NotSetUp = 0,
	AGE_0_14 = 1,
	AGE_15_19 = 2,
	AGE_20_30 = 3,
	AGE_30_plus = 4
}
