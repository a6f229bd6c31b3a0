/// <summary>
/// Key strings for reading a map object's placement from keyed data: map id, object type, model id
/// (under PrefabId), per-axis position and scale, and a single rotation key.
/// </summary>
public static class BaseGameSFSObjectVariables {
    public const string MapId = "mapId";
    
    public const string ObjectType = "type";
    public const string PrefabId = "modelId";
    
    public const string PosX = "posX";
    public const string PosY = "posY";
    public const string PosZ = "posZ";
    
    public const string ScaleX = "scaleX";
    public const string ScaleY = "scaleY";
    public const string ScaleZ = "scaleZ";
    
    public const string Rot = "rot";
}
