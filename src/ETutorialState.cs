/// <summary>
/// Saved as ints in the "tut" pref. NONE (0) is what a tutorial without a saved state reads; the
/// steps in between are counted up from it, and states of 100 or more are never advanced.
/// </summary>
public enum ETutorialState
{
	NONE = 0,
	FINISHED = 100,
	WIN_ROOM = 101
}
