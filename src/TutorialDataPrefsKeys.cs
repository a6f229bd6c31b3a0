/*
 * Key strings for the sandbox state, the tutorial and the training game.
 */
using UnityEngine;

public static class TutorialDataPrefsKeys
{
	public const string SandboxState = "sb";
	public const string Tutorial = "tut";
	public const string TrainingGame = "tg";
	
}
