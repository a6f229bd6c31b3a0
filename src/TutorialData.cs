/*
 * Tracks tutorial progress: a state for each ETutorialType plus completion flags for the sandbox
 * and the training game, each saved through PlayerPrefsManager as soon as it changes. Init loads
 * these values and resets any unfinished sandbox or training state to NONE. For a player coming
 * from a previous version whose tutorial is incomplete, it then either completes everything or
 * restarts it, depending on the sandbox flag. Restarting also reaches into WeaponData and PerkData
 * to relock the tutorial weapon, restore the tutorial perk's count and reset the perk slots.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialData : PrefabSingletone<TutorialData>, IUserData
{
    [SerializeField]
    private TutorialSettings tutorialSettings = new TutorialSettings();
    /// <summary>
    /// Types missing from the dictionary read as NONE; the whole map is saved as one string on
    /// every change.
    /// </summary>
    private Dictionary<ETutorialType, ETutorialState> tutorialStates = new Dictionary<ETutorialType, ETutorialState>();
    private ESandBoxState sandboxState = ESandBoxState.NONE;
    private ETrainingState trainingGameState = ETrainingState.NONE;

    [SerializeField]
    protected List<RewardItem> sandboxEvacCompleteRewards = new List<RewardItem>();
    /// <summary>
    /// Weapon relocked by RestartTutorial.
    /// </summary>
    [SerializeField]
    protected EWeaponType buyWeaponType = EWeaponType.SK_E;
    /// <summary>
    /// Perk whose count RestartTutorial tops up to its default.
    /// </summary>
    [SerializeField]
    protected EPerkType selectPerkType = EPerkType.MEDIKIT;

    public static TutorialData Instance { get { return TutorialData.GetInstance("Prefabs/GameData/TutorialData"); } }

    public TutorialSettings TutorialSettings { get { return tutorialSettings; } }
    /// <summary>
    /// Private so only IsSandboxCompleted and Init change it; every assignment is saved under "sb".
    /// </summary>
    private ESandBoxState SandboxState
    {
        get
        {
            return sandboxState;
        }
        set
        {
            sandboxState = value;
            PlayerPrefsManager.SetInt("sb", (int)sandboxState, true, true);
        }
    }
    /// <summary>
    /// Every assignment is saved under "tg".
    /// </summary>
    public ETrainingState TrainingGameState
    {
        get
        {
            return trainingGameState;
        }
        set
        {
            trainingGameState = value;
            PlayerPrefsManager.SetInt("tg", (int)trainingGameState, true, true);
        }
    }
    public List<RewardItem> SandboxEvacCompleteRewards
    {
        get 
        { 
            return sandboxEvacCompleteRewards; 
        }
    }
    public EWeaponType BuyWeaponType
    {
        get { return buyWeaponType; }
    }
    public EPerkType SelectPerkType
    {
        get { return selectPerkType; }
    }
    public bool IsSandboxCompleted
    {
        set
        {
            // Only FINISHED or NONE are set through this flag.
            SandboxState = value ? ESandBoxState.FINISHED : ESandBoxState.NONE;
        }
        get
        {
            return SandboxState == ESandBoxState.FINISHED;
        }
    }
    public bool IsTrainingGameCompleted
    {
        set
        {
            TrainingGameState = value ? ETrainingState.FINISHED : ETrainingState.NONE;
        }
        get
        {
            return TrainingGameState == ETrainingState.FINISHED;
        }
    }

    public void SetTutorialState(ETutorialType type, ETutorialState state)
    {
        if (tutorialStates.ContainsKey(type))
        {
            tutorialStates[type] = state;
        }
        else
        {
            tutorialStates.Add(type, state);
        }

        // Written as "type=state" pairs in dictionary order: type 2 at state 3 and type 4 at state
        // 1 give "2=3,4=1", the format Init parses back.
        var value = string.Join(",", tutorialStates.Select(x => string.Format("{0}={1}", (int)x.Key, (int)x.Value)).ToArray());
        PlayerPrefsManager.SetString("tut", value, true, true);
    }

    public ETutorialState GetTutorialState(ETutorialType type)
    {
        ETutorialState state = tutorialStates.ContainsKey(type)? tutorialStates[type] : ETutorialState.NONE;
        return state;
    }

    /// <summary>
    /// Advances one state and returns true. When lastProgressBeforeComplete is positive and already
    /// reached, it jumps to FINISHED and returns false. With limit 3, state 2 becomes 3 (true),
    /// then state 3 becomes FINISHED (false). States at or above FINISHED's value stay unchanged
    /// and return false.
    /// </summary>
    public bool IncrementTutorialState(ETutorialType type, int lastProgressBeforeComplete = -1)
    {
        int state = 0;
        state = (int)GetTutorialState(type);

        if (state < (int)ETutorialState.FINISHED)
        {
            if (lastProgressBeforeComplete > 0 && state >= lastProgressBeforeComplete)
            {
                CompleteTutorial(type);
                return false;
            }
            else
            {
                SetTutorialState(type, (ETutorialState)(state + 1));
                return true;
            }
        }
        return false;
    }

    public bool IsTutorialCompleted(ETutorialType type)
    {
        return GetTutorialState(type) == ETutorialState.FINISHED;
    }

    public void CompleteTutorial(ETutorialType type)
    {
        SetTutorialState(type, ETutorialState.FINISHED);
    }

    public void FinishTutorial()
    {
        IsSandboxCompleted = true;
        IsTrainingGameCompleted = true;

        if (TasksManager.Tasks != null)
        {
            TasksManager.Tasks.Clear();
        }

        // Read before the loop overwrites it: if COMMAND_DELIVERED wasn't finished, it ends at
        // WIN_ROOM instead of FINISHED.
        bool isComandDelivered = GetTutorialState(ETutorialType.COMMAND_DELIVERED) == ETutorialState.FINISHED;

        // Each SetTutorialState call rewrites the "tut" key, once for each enum value.
        List<ETutorialType> tutorialList = new List<ETutorialType>(Enum.GetValues(typeof(ETutorialType)).Cast<ETutorialType>());
        if (tutorialList != null && tutorialList.Count > 0)
        {
            for (int i = 0; i < tutorialList.Count; i++)
            {
                SetTutorialState(tutorialList[i], ETutorialState.FINISHED);
            }
        }

        if (!isComandDelivered)
        {
            SetTutorialState(ETutorialType.COMMAND_DELIVERED, ETutorialState.WIN_ROOM);
        }
    }

    public void RestartTutorial()
    {
        IsSandboxCompleted = false;
        IsTrainingGameCompleted = false;

        List<ETutorialType> tutorialList = new List<ETutorialType>(Enum.GetValues(typeof(ETutorialType)).Cast<ETutorialType>());
        if (tutorialList != null && tutorialList.Count > 0)
        {
            for (int i = 0; i < tutorialList.Count; i++)
            {
                SetTutorialState(tutorialList[i], ETutorialState.NONE);
            }
        }

        // Puts the default weapon back in use before relocking the weapon bought during the
        // tutorial.
        WeaponData.Instance.CurrentWeapon = WeaponData.Instance.DefaultWeapon;
        WeaponData.Instance.LockWeapon(BuyWeaponType);

        PerkItem perk = PerkData.Instance.GetPerk (SelectPerkType);
        // Raises the perk count to its default but never lowers a larger count.
        PerkData.Instance.GetPerk(SelectPerkType).Count = PerkData.Instance.GetPerk(SelectPerkType).Count < perk.DefaultCount ? perk.DefaultCount : PerkData.Instance.GetPerk(SelectPerkType).Count; 
        
        foreach (PerkSlot ps in PerkData.Instance.PerkSlots)
        {
            // Restores each perk slot to its configured default perk.
            ps.CurrentPerkType = ps.DefaultPerkType;
        }
    }

    public bool IsTutorialFinished()
    {
        bool isTutorialFinished = true;

        List<ETutorialType> tutorialList = new List<ETutorialType>(Enum.GetValues(typeof(ETutorialType)).Cast<ETutorialType>());
        if (tutorialList != null && tutorialList.Count > 0)
        {
            for (int i = 0; i < tutorialList.Count; i++)
            {
                ETutorialType tutType = tutorialList[i];
                ETutorialState state = GetTutorialState(tutType);

                // COMMAND_DELIVERED counts as done in any state but NONE, which matches the
                // WIN_ROOM it can get from FinishTutorial; every other type must be FINISHED. The
                // loop stops at the first unfinished type.
                isTutorialFinished = tutorialList[i] == ETutorialType.COMMAND_DELIVERED ? state != ETutorialState.NONE : state == ETutorialState.FINISHED;

                if (!isTutorialFinished)
                    break;
            }
        }

        return isTutorialFinished && IsSandboxCompleted && IsTrainingGameCompleted;
    }

    public void Init()
    {
        {
            // Assigning through the setters writes the values back, and any stored state other
            // than FINISHED is reset to NONE, so partial training or sandbox progress is not
            // resumed.
            TrainingGameState = (ETrainingState)PlayerPrefsManager.GetInt("tg", 0, true);
            if (!IsTrainingGameCompleted)
            {
                TrainingGameState = ETrainingState.NONE;
            }

            SandboxState = (ESandBoxState)PlayerPrefsManager.GetInt("sb", 0, true);
            if (!IsSandboxCompleted)
            {
                SandboxState = ESandBoxState.NONE;
            }

            var tutorial = PlayerPrefsManager.GetString("tut", string.Empty, true);
            if (!string.IsNullOrEmpty(tutorial))
            {
                // Parses the "type=state" pairs written by SetTutorialState.
                tutorialStates = tutorial.Split(',')
                                          .Select(part => part.Split('='))
                                          .ToDictionary(split => (ETutorialType)int.Parse(split[0])
                                                       , split => (ETutorialState)int.Parse(split[1]));
            }
            else
            {
                tutorialStates = new Dictionary<ETutorialType, ETutorialState>();
            }
        }

        // For players from an earlier version, a finished sandbox completes the whole tutorial;
        // otherwise it restarts from scratch.
        if (UserData.Instance.WasPreviousVersion && !IsTutorialFinished())
        {
            if (IsSandboxCompleted)
            {
                FinishTutorial();
            }
            else
            {
                RestartTutorial();
            }
        }

    }

}
