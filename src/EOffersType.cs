/// <summary>
/// The name is part of the offer's prefs key ("pof_&lt;name&gt;"); the number ends its localization
/// keys. Undefined is 0.
/// </summary>
public enum EOffersType
{
	Undefined = 0,
	STARTER_PACK = 1,
	GAME_IS_INCRASING = 2,
	GAME_IS_POPULAR_IN_OTHER_COUNTRIES = 3,
	GOLD_PACK = 4
}
