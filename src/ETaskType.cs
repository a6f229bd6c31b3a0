/// <summary>
/// Arrives as the task "id" on the wire; None (0) is no task.
/// </summary>
public enum ETaskType
{
	None = 0,
	Kill = 1,
	KillPlayer = 2,
	FindWeapon = 3,
	Evacuate = 4,
	DestroyObjects = 5
}
