/// <summary>
/// Sent when the crown leaves the map; it carries nothing.
/// </summary>
public struct OnCrownDisappearMessage
{
}
