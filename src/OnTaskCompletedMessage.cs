/// <summary>
/// Payload carrying the type of a task that has been completed.
/// </summary>
public struct OnTaskCompletedMessage {
    public ETaskType type;
}
