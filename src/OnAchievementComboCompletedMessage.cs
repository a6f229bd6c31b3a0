/*
 * Message payload carrying how many kills the completed combo achievement counted.
 */
using UnityEngine;

public struct OnAchievementComboCompletedMessage {
    public int comboKillsCount;
}
