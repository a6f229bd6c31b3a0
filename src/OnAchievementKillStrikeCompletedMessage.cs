/// <summary>
/// Message payload carrying the kill count of a completed kill-strike achievement.
/// </summary>
public struct OnAchievementKillStrikeCompletedMessage {
    public int killStrikeKillsCount;
}
