/*
 * Declares the game-wide tunables loaded from a prefab singleton: starting currency, the
 * hard-to-soft conversion rate, level-up and questionnaire rewards, and the smile-chat timings.
 * TutorialSettings and SmileChatSettings are serializable groups of inspector values, and GameData
 * exposes the smile group as a field.
 */
using UnityEngine;
using SyvaNix.Common;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class TutorialSettings
{
    [Tooltip("После нажатия на джостик управление, туториал исчезнет через это время")]
    public float delayRemoveMovementTutorial = 3;
    [Tooltip("Время удержания джостика прицеливания, после удержания исчезает туториал")]
    public float delayRemoveAimingTutorial = 3;
    [Tooltip("Сколько раз может показатся туториал прицеливания, если игрок не вкурил")]
    public int AimingAttempts = 3;
    [Tooltip("Сколько раз тапнуть по джостику прицеливания чтобы показать туториал")]
    public int DiscretePressingAimingCount = 3;
    [Tooltip("Меньше этого времени тач будет считаться тапом")]
    public float PressTime = 0.2f;
    [Tooltip("После этого времени счетчик рандомных тапов по джостику прицеливания сбрасывается")]
    public float DiscretePressResetTime = 10;
}

[System.Serializable]
public class SmileChatSettings
{
    [Tooltip("Время жизни смайла")]
    public float SmileLifeTime = 3;
    [Tooltip("Время до следующей возможной отправки")]
    public float SendSmileColldown = 5;
    [Tooltip("Сколько времени будут висеть кнопки смайликов, до автоисчезнования")]
    public float ShowSmilesButtonsTime = 5;
}

public class GameData : PrefabSingletone<GameData>
{
	[SerializeField]
	protected List<RewardItem> lvlUpMoneyRewards;

    #region Reward

    public RewardItem AgeQuestionnaireyReward;

    #endregion

    /// <summary>
    /// These counts use the anti-cheat library's ObscuredInt type instead of a plain int.
    /// </summary>
    public ObscuredInt DefaultSoftMoneyCount = 100; 										// Количество мягкой валюты по умолчанию
	public ObscuredInt DefaultHardMoneyCount = 1; 											// Количество твердой валюты по умолчанию

	/// <summary>
	/// One hard-currency unit converts to 13 soft units by default.
	/// </summary>
	public ObscuredInt HardToSoftConversion = 13;											//конвертация твердой в мягкую

    public SmileChatSettings smileChatSettings = new SmileChatSettings();

    #region Getters/Setters

    /// <summary>
    /// Returns the serialized list itself, not a copy, so callers' edits change the shared data.
    /// </summary>
    public List<RewardItem> LevelUpMoneyRewards
	{
		get {return lvlUpMoneyRewards;}
	}

	public static GameData Instance
	{
		get
		{
			return GameData.GetInstance("Prefabs/GameData/GameData");
		}
	}

    #endregion
}
