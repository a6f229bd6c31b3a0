/// <summary>
/// Message payload naming the controller of a dynamic object added to the game world.
/// </summary>
public struct OnAddDynamicObjectToGameWorldMessage {

    public GameWorldObjectController cotroller;
}
