/// <summary>
/// Payload carrying a task type together with its current progress value.
/// </summary>
public struct OnTaskUpdatedMessage {
    public ETaskType type;
    public int currentValue;
}
