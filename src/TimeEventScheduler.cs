/*
 * Declares the callback type that is invoked with the TimeEvent raising it.
 */
using UnityEngine;

public delegate void TimeEventSchedulerDelegate(TimeEvent sender);
