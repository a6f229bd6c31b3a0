/*
 * Callbacks a Timer listener receives at start, on time updates, and at the end.
 */
using UnityEngine;

public interface ITimer {
	void OnTimerStart(Timer timer);
	void OnTimeUpdated(Timer timer);
	void OnTimeEnd(Timer timer);

}
