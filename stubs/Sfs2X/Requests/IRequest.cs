// Stand-in for the SmartFox client API: IRequest, what SmartFox.Send takes.
namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}
}
