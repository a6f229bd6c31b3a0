/*
 * Joystick states: the default, undefined, or moved.
 */
using UnityEngine;

public enum UIJoystickState
{
	undefined,
	moved
}
