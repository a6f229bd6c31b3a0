/*
 * HTTP methods for requests; Undefined is zero, so an unset field reads as Undefined.
 */
namespace TELBEVEX.Network
{
	public enum EHttpMethod
	{
		Undefined = 0,
		POST,
		GET
	}
}
