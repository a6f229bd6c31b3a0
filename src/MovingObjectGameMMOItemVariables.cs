/// <summary>
/// Item-variable keys for a moving object's map id, its combined velocity-and-angle value, and its
/// position.
/// </summary>
public static class MovingObjectGameMMOItemVariables {
    public const string MapId = "id";
    public const string VelocityAndAngle = "v";
    public const string Position = "p";
}
