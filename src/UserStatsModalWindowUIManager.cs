/*
 * Modal window that shows the player's level, experience progress within the current level, and
 * max health, all read from UserData. Instance looks the component up under the "Root" object,
 * including inactive children, and DoOnDisable clears it so the next access searches again.
 * ShowExperienceData activates the window and hands the values to the counters and the progress
 * bar.
 */
using UnityEngine;
using SyvaNix;

public class UserStatsModalWindowUIManager : ModalWindowUIManager
{
	private static UserStatsModalWindowUIManager instance = null;

	public static UserStatsModalWindowUIManager Instance
	{
        get 
		{
			if (instance == null)
			{
				// The search includes inactive children, so the window can be found while hidden.
				instance = GameObject.Find("Root").GetComponentInChildren<UserStatsModalWindowUIManager>(true);
			}
            return instance;
        }
    }

    public UIPanel mainPanel;

    [SerializeField]
    protected UICounter levelUICounter;

    [SerializeField]
    protected UIProgressBar expUIProgressBar;

	[SerializeField]
	protected UICounter expUICounter;

	[SerializeField]
	protected UICounter healthUICounter;

    protected override void DoOnEnable()
    {
		base.DoOnEnable();
        levelUICounter.stringFormat = GameStrings.GetLocalizedString( GameStrings.ExpModalWindow_LevelTitleTemplate);
		levelUICounter.SetCount(levelUICounter.targetValue, 0, 0);
    }

    protected override void DoOnDisable()
    {
		base.DoOnDisable();
		// Cleared after base teardown, so the next Instance access searches the hierarchy again.
		instance = null;
    }

    public void ShowExperienceData()
    {
		if(!NGUITools.GetActive(gameObject))
		{
        	NGUITools.SetActive(gameObject, true);
		}
        int currentUserLevel = UserData.Instance.Level;
        int currentUserXp = UserData.Instance.Experience;
        int currentLevelXp = UserData.Instance.CurrentLevelExperience;
        int nextLevelXp = UserData.Instance.NextLevelExperience;
        int maxHP = UserData.Instance.MaxHP;

		UpdateHealth(maxHP);
        UpdateLevel(currentUserLevel);
        UpdateExperience(currentUserXp, currentLevelXp, nextLevelXp);
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void UpdateExperience(int exp, int currentLvlExp, int nextLvlExp)
    {
        if (expUIProgressBar == null)
            return;
        int delta = exp - currentLvlExp;
        // Progress is measured within the current level. For example, exp 150, current level 100
        // and next level 200 give delta 50 and value 0.5, shown as "50/100". With no next level,
        // the bar is full when any experience exists.
        float targetValue = nextLvlExp > 0 ? (float)delta / (nextLvlExp - currentLvlExp) : (exp > 0 ? 1 : 0);
		expUICounter.stringFormat = "{0}/" + (nextLvlExp - currentLvlExp).ToString();
        // Any running value tween is stopped before the value is set, so it cannot overwrite the
        // value.
        UIProgressBarValueTween tween = expUIProgressBar.gameObject.GetComponent<UIProgressBarValueTween>();
        if (tween != null)
        {
            tween.enabled = false;
        }
        expUIProgressBar.Start();
        expUIProgressBar.value = targetValue;
		expUICounter.SetCount(delta, 0, 0);
    }

    public  void UpdateLevel(int level)
    {
        // Skips the update when the counter's target already equals the level stored in UserData;
        // in that case the passed level is ignored.
        if ((levelUICounter == null) || (levelUICounter.targetValue == UserData.Instance.Level))
            return;
        Transform titleTransform = levelUICounter.transform;
        Vector3 zoomScale = Vector3.one;
        TweenScale tween = titleTransform.gameObject.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.enabled = false;
        }
        titleTransform.localScale = zoomScale;
		levelUICounter.SetCount(level, 0, 0);
    }

	public void UpdateHealth(int maxHP)
	{
		// Same early exit as UpdateLevel, compared against UserData's MaxHP.
		if(healthUICounter == null || healthUICounter.targetValue == UserData.Instance.MaxHP)
				return;
		healthUICounter.SetCount(maxHP, 0, 0);
	}

}
