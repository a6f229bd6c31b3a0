// Stand-in for the SmartFox client API: the event listener delegate.
namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);
}
