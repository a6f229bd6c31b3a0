/// <summary>
/// Payload naming the controller of a dynamic object that is leaving the world.
/// </summary>
public struct OnRemoveDynamicObjectFromGameWorldMessage {
    public GameWorldObjectController cotroller;
}
