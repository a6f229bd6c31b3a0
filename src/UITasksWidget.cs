/*
 * Keeps a grid of task rows in step with a list of TaskData, mapping each task type to its row's
 * TaskUIController. Setup sorts the tasks by tasksOrder, adds or removes grid cells until the
 * counts match, sets up each controller by index and rebuilds the map. AddLocalTask appends one
 * more row. UpdateWithData and CompleteTask find rows through the map, so they affect only types
 * registered by those two methods. Completion can also enqueue a localized message on taskPopup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extensions;

public class UITasksWidget : CachedMonoBehaviour
{
    #region Fields

    [SerializeField]
    protected UIGridExt                         tasksGrid;
    [SerializeField]
    protected GameObject                        taskUIPrefab;
    [SerializeField]
    protected UILabel titleUILabel;
    [SerializeField]
    protected UITaskPopup                       taskPopup;

    [SerializeField]
    protected List<ETaskType> tasksOrder = new List<ETaskType>();

    /// <summary>
    /// Keyed by task type. A later task with the same type overwrites the earlier entry.
    /// </summary>
    private Dictionary<ETaskType, TaskUIController> tasksControllers = new Dictionary<ETaskType, TaskUIController>();

    #endregion Fields

    #region Methods

    public void Setup(List<TaskData> tasks)
    {
        // Null or empty input leaves the existing rows and map untouched.
        if (tasks == null || tasks.Count == 0)
        {
            return;
        }

        if (titleUILabel)
        {
            titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_TaskTitle));
        }

        // At the beginning add all UI elements
        if (tasksOrder != null && tasksOrder.Count > 0 && tasks != null && tasks.Count > 0)
        {
            // Sorts the caller's list in place. Types missing from tasksOrder get index -1 and go
            // first. For example, with order [B, A], tasks [A, C, B] become [C, B, A].
            tasks.Sort ((TaskData x, TaskData y) => tasksOrder.IndexOf (x.type).CompareTo(tasksOrder.IndexOf(y.type)));
        }


        List<GameObject> tasksUIsObjects = tasksGrid.GetCells();

        //  Add all tasks
        for (int i = tasksUIsObjects.Count; i < tasks.Count; ++i)
        {
            tasksGrid.AddCell(taskUIPrefab, true);
        }

        //  Remove not needed
        tasksUIsObjects = tasksGrid.GetCells();
        // Removes surplus rows from the end, using the cell list re-read after any additions.
        for (int i = tasksUIsObjects.Count - 1; i >= tasks.Count; --i)
        {
            tasksGrid.RemoveCell(tasksUIsObjects[i]);
        }

        //  Setup all tasks
        List<Transform> tasksUIsTransforms = tasksGrid.GetCellsTransform();

        // A fresh map drops every earlier registration, including rows added by AddLocalTask.
        tasksControllers = new Dictionary<ETaskType, TaskUIController>();
        for (int i = 0; i < tasks.Count && i < tasksUIsTransforms.Count; ++i)
        {
            Transform taskUITransform = tasksUIsTransforms[i];
            TaskUIController taskUIController = taskUITransform.GetComponent<TaskUIController>();
            if (taskUIController)
            {
                TaskData data = tasks[i];
                taskUIController.Setup(data);

                // Tasks with no goal, or already at their goal, are completed right away with
                // false. CompleteTask below passes true instead.
                if (data.maxValue == 0 || data.currentValue == data.maxValue)
                {
                    taskUIController.CompleteTask(false);
                }

                tasksControllers[data.type] = taskUIController;
            }
            else
            {
                SyvaNix.Common.LogWraper.LogError("ERROR: UITasksWidget: Setup: taskUIController is NULL!");
            }
        }

        tasksGrid.Reposition();
    }

    public void AddLocalTask(TaskData taskData)
    {
        // Always adds a new row, even if the type already has one. The map then points to the
        // newest row.
        GameObject task = tasksGrid.AddCell(taskUIPrefab, true);
        tasksGrid.Reposition();

        if (task)
        {
            TaskUIController taskUIController = task.GetComponent<TaskUIController>();
            if (taskUIController)
            {
                if (tasksControllers == null)
                {
                    tasksControllers = new Dictionary<ETaskType, TaskUIController>();
                }

                tasksControllers[taskData.type] = taskUIController;
                taskUIController.Setup(taskData);
                taskUIController.ShowAppearanceAnimation(1.0f, 0);
            }
        }
    }

    public void UpdateWithData(ETaskType taskType, int currentValue)
    {
        // Has no effect until Setup or AddLocalTask has registered a controller for the type.
        if (tasksControllers.ContainsKey(taskType))
        {
            TaskUIController taskUIController = tasksControllers[taskType];
            if (taskUIController)
            {
                taskUIController.UpdateTaskProgress(currentValue, true);
                taskUIController.SetupTaskDescription(currentValue);
            }
        }
    }

    public void CompleteTask(ETaskType taskType, bool showPopup = true)
    {
        if (tasksControllers.ContainsKey(taskType))
        {
            TaskUIController taskUIController = tasksControllers[taskType];
            if (taskUIController)
            {
                taskUIController.CompleteTask(true);

                if (showPopup && taskPopup)
                {
                    // The number shown is the type's position in the map's key enumeration plus
                    // one. For example, the second key gives 2.
                    int taskIndex = tasksControllers.Keys.ToList().IndexOf(taskType) + 1;
                    taskPopup.ShowMessage(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_TaskMissionCompleted), taskIndex));
                }
            }
        }
    }

    #endregion Methods

}
