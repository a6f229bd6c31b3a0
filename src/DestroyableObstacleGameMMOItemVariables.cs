/// <summary>
/// Holds the item-variable key carrying a destroyable obstacle's health state.
/// </summary>
public static class DestroyableObstacleGameMMOItemVariables {
    public const string HealthState = "hs";
}
