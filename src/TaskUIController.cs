/*
 * Shows one task row: a description, a progress bar colored by task type, and a strike line drawn
 * when the task is complete. Setup stores the task's maximum and type, which later calls depend
 * on, so it must run before UpdateTaskProgress, SetupTaskDescription(int) or CompleteTask. Only
 * kill, kill-player and destroy-objects tasks fill the bar at setup; the other types show a fixed
 * description. TaskIndicatorColor entries give per-type bar colors, and one fallback color covers
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;

[System.Serializable]
public class TaskIndicatorColor
{
    /// <summary>
    /// Pairs a task type with the bar color used while that task is unfinished.
    /// </summary>
    public ETaskType taskType;
    public Color color = Color.white;
}
public class TaskUIController : CachedMonoBehaviour
{
    [SerializeField]
    protected UISprite strikeLineUISprite;
    [SerializeField]
    protected UIProgressBar taskStateProgressBar;
    [SerializeField]
    protected UILabel descriptionUILabel;
    [SerializeField]
    protected Color completedIndicatorColor = Color.white;
    [SerializeField]
    protected List<TaskIndicatorColor> nocompletedIndicatorColors = new List<TaskIndicatorColor>();
    [SerializeField]
    protected Color nocompletedIndicatorColor = Color.white;

    private int progressMaxValue;
    private ETaskType taskType;

    public void Setup(TaskData taskData)
    {
        this.progressMaxValue = taskData.maxValue;
        this.taskType = taskData.type;
        this.taskStateProgressBar.foregroundWidget.color = this.GetIndicatorDefaultColor(taskData.type);

        // The strike line is hidden at setup so a reused row does not keep the mark from a
        // completed task.
        NGUITools.SetActive(this.strikeLineUISprite.gameObject, false);

        switch (this.taskType)
        {
            case ETaskType.Kill:
            case ETaskType.KillPlayer:
            case ETaskType.DestroyObjects:
                UpdateTaskProgress(taskData.currentValue);
                break;
        }

        this.SetupTaskDescription(taskData.currentValue);
    }

    public Color GetIndicatorDefaultColor(ETaskType taskType)
    {
        if (this.nocompletedIndicatorColors != null && this.nocompletedIndicatorColors.Count > 0)
        {
            for (int i = 0; i < this.nocompletedIndicatorColors.Count; i++)
            {
                TaskIndicatorColor taskIndicatorColor = this.nocompletedIndicatorColors[i];
                if (taskIndicatorColor.taskType == taskType)
                {
                    return taskIndicatorColor.color;
                }
            }
        }
        // No matching entry, or an empty list, gives the shared fallback color.
        return this.nocompletedIndicatorColor;
    }

    public void SetupTaskDescription(int currentVal)
    {
        // Shows what is left except at completion: with a maximum of 10, a current value of 3
        // shows 7, and a current value of 10 shows 10.
        int displayedVal = currentVal != this.progressMaxValue ? this.progressMaxValue - currentVal : this.progressMaxValue;
        switch (this.taskType)
        {
            case ETaskType.Kill:
                // Exactly 1 picks the singular string; every other value, 0 included, uses the
                // plural.
                this.descriptionUILabel.InitializeLabelWithTextSafely(string.Format(displayedVal == 1 ?
                    GameStrings.GetLocalizedString(GameStrings.Game_TaskKillZombie) :
                    GameStrings.GetLocalizedString(GameStrings.Game_TaskKillZombies), displayedVal));
                break;
            case ETaskType.KillPlayer:
                this.descriptionUILabel.InitializeLabelWithTextSafely(string.Format(displayedVal == 1 ?
                    GameStrings.GetLocalizedString(GameStrings.Game_TaskKillPlayer) :
                    GameStrings.GetLocalizedString(GameStrings.Game_TaskKillPlayers), displayedVal));
                break;
            case ETaskType.FindWeapon:
                this.descriptionUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_TaskFindNewWeapon));
                break;
            case ETaskType.Evacuate:
                this.descriptionUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_GoToEvacMessage));
                break;
            case ETaskType.DestroyObjects:
                // Destroy tasks show done over total, e.g. 3/10, using the raw current value
                // rather than the remaining count.
                this.descriptionUILabel.InitializeLabelWithTextSafely(string.Format("{0} {1}/{2}", GameStrings.GetLocalizedString(GameStrings.Game_TaskDestroyObjects), currentVal, this.progressMaxValue));
                break;
        }
    }

    public void SetupTaskDescription(string taskDescription)
    {
        this.descriptionUILabel.InitializeLabelWithTextSafely(taskDescription);
    }

    public void UpdateTaskProgress(int currentValue, bool isAnimate = false)
    {
        if (this.taskStateProgressBar)
        {
			// A zero maximum gives an empty bar instead of dividing by zero; 3 of 10 gives 0.3.
			float value = this.progressMaxValue != 0 ? ((float)currentValue / (float)this.progressMaxValue) : 0.0f;

            if (isAnimate)
            {
                // The animated path moves the bar from its present value to the new one over half
                // a second.
                var tweenScale = UITweener.Begin<UIProgressBarValueTween>(this.taskStateProgressBar.gameObject, 0.5f);
                tweenScale.delay = 0.0f;
                tweenScale.from = this.taskStateProgressBar.value;
                tweenScale.to = value;
                tweenScale.style = UITweener.Style.Once;
                tweenScale.method = UITweener.Method.Linear;
            }
            else
            {
                this.taskStateProgressBar.value = value;
            }
        }
    }
    public void CompleteTask(bool isAnimate = false)
    {
        UpdateTaskProgress(this.progressMaxValue, isAnimate);
        if (this.taskType != ETaskType.None)
        {
            // Redraws the description with the maximum, which for kill tasks shows the full target
            // count.
            SetupTaskDescription(this.progressMaxValue);
        }

        this.taskStateProgressBar.foregroundWidget.color = this.completedIndicatorColor;
        NGUITools.SetActive(this.strikeLineUISprite.gameObject, true);
    }

    public void ShowAppearanceAnimation(float duration = 1.0f, float delay = 0.0f)
    {
        var appearancePositionTween = UITweener.Begin<TweenPosition>(this.CachedGameObject, duration);
        appearancePositionTween.delay = delay;
        // Starts 500 units left of the row's current local position and eases back to it.
        appearancePositionTween.from = appearancePositionTween.value + Vector3.left * 500;
        appearancePositionTween.to = appearancePositionTween.value;
        appearancePositionTween.method = UITweener.Method.EaseOut;
        appearancePositionTween.style = UITweener.Style.Once;
        appearancePositionTween.Sample(0.0f, false);
    }
}
