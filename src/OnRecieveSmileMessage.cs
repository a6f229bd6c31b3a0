/*
 * Payload carrying a received smile's type and the integer id of its sender.
 */
using UnityEngine;

public struct OnRecieveSmileMessage {
    public ESmileType type;
    public int sender;
}
