/// <summary>
/// Social destinations by number: NA is zero, SocialAll is 1, and four specific networks follow.
/// </summary>
public enum ESocialTarget {
	NA = 0,
	SocialAll = 1,
	Vkontakte = 2,
	Facebook = 3,
	GameCenter = 4,
	Odnoklassniki = 5
}
