/// <summary>
/// Sent when the own player starts sprinting; it carries nothing.
/// </summary>
public struct OnSprintButtonPressedMessage
{
}
