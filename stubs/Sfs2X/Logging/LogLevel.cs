// Stand-in for the SmartFox client API: the log levels of Sfs2X.Logging.
namespace Sfs2X.Logging
{
	public enum LogLevel
	{
		DEBUG = 100,
		INFO = 200,
		WARN = 300,
		ERROR = 400
	}
}
