/*
 * Contract for showing a completed achievement from loose arguments and for signalling that its
 * display is done.
 */
using UnityEngine;

public interface IAchievmentMessageUIManager  {

	void AchievmentCompleted(params object[] args);
	void AchievementShowingComplete();
}
