/// <summary>
/// Payload carrying a currency type together with the amount reported for it.
/// </summary>
public struct OnMoneyUpdatedMessage {
    public EMoneyType type;
    public int amount;
}
