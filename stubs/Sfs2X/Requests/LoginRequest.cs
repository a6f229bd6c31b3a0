// Stand-in for the SmartFox client API: LoginRequest, the zone login.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class LoginRequest : IRequest
	{
		internal readonly string ZoneName;
		internal readonly ISFSObject Params;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			ZoneName = zoneName;
			Params = parameters;
		}
	}
}
