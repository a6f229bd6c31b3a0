/// <summary>
/// Kinds of public message; Smile is the only kind besides Undefined.
/// </summary>
public enum EPublicMessageType {
    Undefined = 0,
    Smile = 1
}
