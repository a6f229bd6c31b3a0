/*
 * Payload describing a killer by nickname, model id, king status and weapon type.
 */
using UnityEngine;

public struct OnPlayerKilledByPlayerMessage {
    public string killerNickname;
    public int killerModelId;
    public bool killerIsKing;
    public EWeaponType weaponType;
}
