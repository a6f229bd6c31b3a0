// Stand-in for the SmartFox client API: ConfigData, the connection settings.
namespace Sfs2X.Util
{
	public class ConfigData
	{
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public string UdpHost = "127.0.0.1";
		public int UdpPort = 9933;
		public int HttpPort = 8080;
		public bool UseBlueBox = true;
		public int BlueBoxPollingRate = 750;
		public bool Debug = false;
		public string Zone;
	}
}
