// Stand-in for the SmartFox client API: ExtensionRequest, a command to the server extension.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class ExtensionRequest : IRequest
	{
		internal readonly string Command;
		internal readonly ISFSObject Params;
		internal readonly Room Room;

		public ExtensionRequest(string extCmd, ISFSObject parameters) : this(extCmd, parameters, null, false)
		{
		}

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room) : this(extCmd, parameters, room, false)
		{
		}

		/// <summary>
		/// This stub ignores useUDP and keeps no flag for it, while in SmartFox the flag sends the
		/// request over UDP.
		/// </summary>
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room, bool useUDP)
		{
			Command = extCmd;
			Params = parameters ?? new SFSObject();
			Room = room;
		}
	}
}
