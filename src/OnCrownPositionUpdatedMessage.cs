/*
 * Payload carrying the crown's updated position together with an isKing flag.
 */
using UnityEngine;

public struct OnCrownPositionUpdatedMessage {
	public Vector3 crownPosition;
	public bool isKing;
}
