/// <summary>
/// Holds the item-variable key under which a base game object's map id is carried.
/// </summary>
public static class BaseGameMMOItemVariables {
    public const string MapId = "id";
}
