/// <summary>
/// Saved as an int in the offer's prefs record; a value that fails to parse reads 0 (UNDEF).
/// </summary>
public enum EOfferState
{
	UNDEF = 0,
	IN_WAIT = 1,
	NEED_CHECK_REWARDS = 2,
	SHOW = 3,
	IN_REPEAT_WAIT = 4,
	IN_REPEAT_WAIT_NEED_SHOW = 5,
	WAIT_OTHER_OFFERS = 6,
	FINISHED = 7
}
