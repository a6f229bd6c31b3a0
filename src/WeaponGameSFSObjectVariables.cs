public static class WeaponGameSFSObjectVariables {
    /// <summary>
    /// Values are full words and must equal the server's field names exactly.
    /// </summary>
    public const string magazineSize = "magazine";
    public const string shootCooldown = "shootTime";
    public const string reloadCooldown = "reloadingTime";
}
