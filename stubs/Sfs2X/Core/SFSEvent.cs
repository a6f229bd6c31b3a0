// Stand-in for the SmartFox client API: SFSEvent and its event names (public static strings, read by reflection).
using System.Collections;

namespace Sfs2X.Core
{
	public class SFSEvent : BaseEvent
	{
		/// <summary>
		/// SmartFox's SFSEvent declares many more names, such as ROOM_JOIN; only these twelve exist
		/// here, including for reflection.
		/// </summary>
		public static readonly string CONNECTION = "connection";
		public static readonly string CONNECTION_LOST = "connectionLost";
		public static readonly string LOGIN = "login";
		public static readonly string LOGIN_ERROR = "loginError";
		public static readonly string LOGOUT = "logout";
		public static readonly string UDP_INIT = "udpInit";
		public static readonly string EXTENSION_RESPONSE = "extensionResponse";
		public static readonly string PING_PONG = "pingPong";
		public static readonly string ADMIN_MESSAGE = "adminMessage";
		public static readonly string PUBLIC_MESSAGE = "publicMessage";
		public static readonly string PROXIMITY_LIST_UPDATE = "proximityListUpdate";
		public static readonly string MMOITEM_VARIABLES_UPDATE = "mmoItemVariablesUpdate";

		public SFSEvent(string type, IDictionary args) : base(type, args)
		{
		}
	}
}
