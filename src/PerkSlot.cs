/*
 * One equip slot identified by id; every set of the current perk type is saved under s_<id>_p.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class PerkSlot : IUserData
{
    [SerializeField]
    protected int id;

    [SerializeField]
    protected EPerkType defaultPerkType;

    protected EPerkType currentPerkType;

    public int Id
    {
        get { return id; }
    }

    public EPerkType DefaultPerkType
    {
        get { return defaultPerkType; }
    }

    public EPerkType CurrentPerkType
    {
        get { return currentPerkType; }
        set
        {
            currentPerkType = value;

            PlayerPrefsManager.SetInt(string.Format("s_{0}_p", id), (int)currentPerkType);
        }
    }

    #region IUserData implementation

    public void Init()
    {
        // Loads the saved type, or defaultPerkType when none is saved, and writes it back through
        // the setter.
        CurrentPerkType = (EPerkType)PlayerPrefsManager.GetInt(string.Format("s_{0}_p", id), (int)defaultPerkType);
    }

    #endregion
}
