/// <summary>
/// Sent as "modelId" and saved in prefs; 0 (NONE) means no skin.
/// </summary>
public enum ESkinType
{
	NONE = 0,
	Special_Paulus = 1
}
