/// <summary>
/// Payload carrying the controller of an evacuation point that was activated.
/// </summary>
public struct OnEvacPointActivatedMessage {

    public EvacpointController evacpointController;
}
