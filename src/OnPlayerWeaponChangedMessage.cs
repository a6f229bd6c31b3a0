/// <summary>
/// Sent when the own player's weapon changes; it carries nothing.
/// </summary>
public struct OnPlayerWeaponChangedMessage
{
}
