/// <summary>
/// An event that TimeEventScheduler fires at its time; handlers receive the one that fired.
/// </summary>
public class TimeEvent
{
}
