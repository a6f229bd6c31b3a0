/// <summary>
/// Payload pairing a removed world object's controller with its static map data.
/// </summary>
public struct OnRemoveMMOItemObjectFromGameWorldMessage {
    public GameWorldObjectController cotroller;
    public BaseSFSMapObjectStaticData objectData;
}
