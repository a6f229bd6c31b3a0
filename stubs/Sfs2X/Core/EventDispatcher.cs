// Stand-in for the SmartFox client API: EventDispatcher, the listeners of each event type.
using System;
using System.Collections.Generic;

namespace Sfs2X.Core
{
	public class EventDispatcher
	{
		private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate current;
			listeners.TryGetValue(eventType, out current);
			listeners[eventType] = (EventListenerDelegate)Delegate.Combine(current, listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate current;
			if (listeners.TryGetValue(eventType, out current))
			{
				current = (EventListenerDelegate)Delegate.Remove(current, listener);
				if (current == null)
				{
					listeners.Remove(eventType);
				}
				else
				{
					listeners[eventType] = current;
				}
			}
		}

		public void RemoveAll()
		{
			listeners.Clear();
		}

		/// <summary>
		/// Calls the listeners of the event's type at once.
		/// </summary>
		public void DispatchEvent(BaseEvent evt)
		{
			EventListenerDelegate listener;
			if (listeners.TryGetValue(evt.Type, out listener))
			{
				listener(evt);
			}
		}
	}
}
