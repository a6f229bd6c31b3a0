/// <summary>
/// Saved as an int in the "sb" pref, default 0.
/// </summary>
public enum ESandBoxState
{
	NONE = 0,
	FINISHED = 1
}
