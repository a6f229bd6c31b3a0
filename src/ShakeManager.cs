/*
 * Each method returns at once when SettingsData.Instance.HapticFeedbackState is off. The light,
 * medium and heavy shake methods then call Handheld.Vibrate, which takes no strength, so all three
 * vibrate alike.
 */
using UnityEngine;

public class ShakeManager
{
	public static void StartLightShakeImpactFeedback()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}
	
	public static void StartMediumShakeImpactFeedback()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}
	
	public static void StartHeavyShakeImpactFeedback()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}
	
	public static void StartLightShake()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
		
		Handheld.Vibrate();
	}

	public static void StartMediumShake()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
		
		Handheld.Vibrate();
	}
	
	public static void StartHeavyShake()
	{
		if(!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}

		Handheld.Vibrate();
	}
}
