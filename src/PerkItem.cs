/*
 * Describes one perk from the Inspector and keeps its owned count in PlayerPrefs. The level and
 * count values use obscured ints.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class PerkItem : IUserData
{
    [SerializeField]
    protected int sortingOrder;

    [SerializeField]
    protected EPerkType perkType;

    [SerializeField]
    protected int perkValue;

    [SerializeField]
    protected bool isPremium;

    [SerializeField]
    protected EPerkType translateToPerkType;

    [SerializeField]
    protected string title = string.Empty;

    [SerializeField]
    protected ObscuredInt requiredLevel = 1;

    [SerializeField]
    protected ObscuredInt defaultCount = 0;

    protected ObscuredInt count = 0;

    public EPerkType TranslateToPerkType
    {
        get { return translateToPerkType; }
    }

    public int SortingOrder
    {
        get { return sortingOrder; }
    }

    public EPerkType PerkType
    {
        get { return perkType; }
    }

    public int PerkValue
    {
        get { return perkValue; }
    }

    public int RequiredLevel
    {
        get { return requiredLevel; }
    }

    public int DefaultCount
    {
        get { return defaultCount; }
    }

    public bool IsPremium
    {
        get { return isPremium; }
    }

    public bool IsAvailableByRequiredLevel
    {
        // Evaluated on each read against the player's current level.
        get { return UserData.Instance.Level >= RequiredLevel; }
    }

    public int Count
    {
        get { return count; }
        set
        {
            count = value;
            // Negative values clamp to zero, and every assignment is saved under p_<type>_c.
            // Example: count 2 with Count -= 5 stores 0.
            if (count < 0) { count = 0; }

            PlayerPrefsManager.SetInt(string.Format("p_{0}_c", perkType), count);
        }
    }

    #region IUserData implementation

    public void Init()
    {
        // Falls back to defaultCount when nothing is saved, and the setter writes that value back
        // at once.
        Count = PlayerPrefsManager.GetInt(string.Format("p_{0}_c", perkType), defaultCount);
    }

    #endregion
}
