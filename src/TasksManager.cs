/*
 * Keeps a static list of tasks built from a server response and reports progress on them through
 * MessageSystem. SetupTasks must run first: until then Tasks is null and UpdateTaskProgress does
 * nothing. Each update sends either a completed message or an updated message, never both.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using SyvaNix.Common;

public class TasksManager
{
	
	#region fields 
	
	private static List<TaskData> tasks = null;
	public static List<TaskData> Tasks 
	{ 
		get 
		{ 
			return tasks;
		} 
	}
	
	public static bool HasTasks
	{
		get
		{
			return (tasks != null) && (tasks.Count > 0);
		}
	}
	
	#endregion
	
	#region methods
	
	public static void SetupTasks(ISFSObject response)
	{ 
		if (response != null) 
		{
			// tasks array
			ISFSArray tasksArray = response.GetSFSArray("tasks");
			if (tasksArray != null) 
			{
				// A present tasks array replaces the whole list and resets all progress to 0; a
				// null response or array leaves the previous list in place.
				tasks = new List<TaskData>();
				foreach (SFSObject task in tasksArray)
				{
					// Entries lacking id or value are logged and skipped; weaponType is optional
					// and keeps its default when absent.
					if (task.ContainsKey("id") && task.ContainsKey("value"))
					{
						TaskData taskData = new TaskData();
						
						taskData.type = (ETaskType)task.GetInt("id");
						taskData.currentValue = 0;
						taskData.maxValue = task.GetInt("value");
						if (task.ContainsKey("weaponType")) {
							taskData.weaponType = (EWeaponType)task.GetInt("weaponType");
						}
						
						tasks.Add( taskData );	
					}
					else
					{
						LogWraper.LogError(string.Format("ERROR: TasksManager: SetupTasks: taskSFSObject does not contain `{0}` or `{1}`!", "id", "value"));
					}
				}
			}
			else
			{
				LogWraper.LogError("ERROR: TasksManager: SetupTasks: tasksListSFSArray is NULL!");
			}
		}
		else
		{
			LogWraper.LogError("ERROR: TasksManager: SetupTasks: response is NULL!");
		}
	}

	public static void UpdateTaskProgress(ETaskType taskType,
		int currentValue)
	{
		// Only the first task of the matching type changes. Completion needs an exact match, so
		// with maxValue 5 a jump from 4 to 6 sends an updated message. A type not in the list
		// still sends one.
		if ((tasks != null) && (tasks.Count > 0) && (taskType != ETaskType.None)) {
            for (int i = 0; i < tasks.Count; i++) {
                if (tasks[i].type == taskType) {
                    tasks[i].currentValue = currentValue;
                    if (tasks[i].currentValue == tasks[i].maxValue) {
                        MessageSystem.SendValueMessage(new OnTaskCompletedMessage() { type = taskType });
                        return;
                    }
                    break;
                }
            }

            MessageSystem.SendValueMessage(new OnTaskUpdatedMessage() { type = taskType, currentValue = currentValue });
        }
	}
	
	#endregion
}
