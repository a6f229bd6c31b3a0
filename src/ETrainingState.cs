/// <summary>
/// Saved as an int in the "tg" pref, default 0. Ordered: states are compared with &lt;.
/// </summary>
public enum ETrainingState
{
	NONE = 0,
	PlayerFirstSpawned = 1,
	ShowingFinalTraining = 2,
	FINISHED = 3
}
