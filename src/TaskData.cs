/*
 * Holds one task's type, target value, optional weapon type and progress.
 */
using Sfs2X.Entities.Data;
using SyvaNix.Common;

public class TaskData
{
	public ETaskType type;
	public int currentValue;
	public int maxValue;
	public EWeaponType weaponType;
}
