// Stand-in for the SmartFox client API: LogoutRequest.
namespace Sfs2X.Requests
{
	public class LogoutRequest : IRequest
	{
	}
}
