/// <summary>
/// Payload pairing an added world object's controller with its static map data.
/// </summary>
public struct OnAddMMOItemObjectToGameWorldMessage {
    public GameWorldObjectController cotroller;
    public BaseSFSMapObjectStaticData objectData;
}
