/// <summary>
/// Serialized in the ads settings.
/// </summary>
public enum EAdShowMode
{
	Always = 0,
	Per_Day = 1,
	With_Frequency_Last = 2,
	With_Frequency_First = 3
}
