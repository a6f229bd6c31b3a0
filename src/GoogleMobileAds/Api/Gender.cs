/*
 * Int-backed gender values with fixed numbers, where Unknown is zero.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender : int
	{
		Unknown = 0,
		Male = 1,
		Female = 2,
	}
}
