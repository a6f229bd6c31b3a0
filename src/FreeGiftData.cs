/*
 * Manages the periodic free gift: a countdown timer gates ClaimFreeGift, and each claim starts a
 * new countdown. The countdown's end is saved to player prefs as a local date string. Init reads
 * it back and restarts the timer with the remaining seconds, so the countdown survives restarts
 * and is recomputed from the clock when the app resumes. Update must keep being called for the
 * in-memory timer to advance.
 */
using UnityEngine;
using SyvaNix.Common;
using System;

public class FreeGiftData : PrefabSingletone<FreeGiftData>, IUserData
{
	public RewardItem freeGiftReward;		

	#region Countdown До получения фри гифта

		private Timer freeGiftTimer;

		/// <summary>
		/// One hour, expressed in seconds.
		/// </summary>
		public const int		ClaimGiftNotificationMinDelaySeconds	= 60 * 60;

		#region Countdown До получения фри гифта первый раз

			/// <summary>
			/// Ten minutes (600 s), used after the first claim.
			/// </summary>
			public const int		FirstFreeGiftTimeSeconds		= 60 * 10;

		#endregion

		#region Countdown До получения следующего фри гифта

			/// <summary>
			/// Four hours (14,400 s) between later gifts.
			/// </summary>
			public const int		FreeGiftTimeSeconds				= 60 * 60 * 4;

		#endregion

	#endregion

	#region Getters/Setters

	public static FreeGiftData Instance
	{
		get
		{
			return PrefabSingletone<FreeGiftData>.GetInstance("Prefabs/GameData/FreeGiftData");
		}
	}

	public int FreeGiftCountdownSeconds
	{
		get
		{
			// Reports 0 both when no timer exists and when it has finished, so a first launch with
			// nothing saved can claim at once.
			return freeGiftTimer == null || freeGiftTimer.IsTimeEnd() ? 0 : freeGiftTimer.GetLeftSecond();
		}
	}

	public bool CanClaimFreeGift
	{
		get
		{
			return this.FreeGiftCountdownSeconds == 0;
		}
	}

	#endregion

	#region Обрабатка таймера

		public void Update()
		{
			if (freeGiftTimer != null)
			{
				freeGiftTimer.UpdateTime();
			}
		}

	#endregion

	#region DoOnApplicationPause

	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			// On resume the timer is rebuilt from the saved end time, which accounts for time
			// spent paused.
			Init();
		}
	}

	#endregion

	#region Получение фри гифта

		public RewardItem ClaimFreeGift()
		{
			if (CanClaimFreeGift)
			{
				freeGiftReward.Claim();

				// The first claim, detected by an unfinished bonus tutorial, marks that tutorial
				// complete and uses the short ten-minute wait.
				if (TutorialData.Instance.GetTutorialState(ETutorialType.GetBonusClicked) == ETutorialState.NONE)
				{
					TutorialData.Instance.CompleteTutorial(ETutorialType.GetBonusClicked);
					StartFreeGiftTimer((double)FreeGiftData.FirstFreeGiftTimeSeconds);
				}
				else
				{
					StartFreeGiftTimer((double)FreeGiftData.FreeGiftTimeSeconds);
				}

				// Returns a new RewardItem built from the configured reward; failure to claim
				// returns null.
				return new RewardItem(freeGiftReward);
			}

			return null;
		}

		public void StartFreeGiftTimer(double secondsLeft)
		{
			// Fractional seconds are truncated, so 599.7 becomes 599.
			freeGiftTimer = new Timer((float)((int)secondsLeft), Timer.ETimerState.Runned, null);

			DateTime dateTimeTick = DateTime.Now;
			dateTimeTick = dateTimeTick.AddSeconds(this.freeGiftTimer.GetLeftSecond());
			
			// The expiry is stored with DateTime.ToString and read back with DateTime.TryParse,
			// both using the current culture.
			PlayerPrefsManager.SetString("fgd", dateTimeTick.ToString());

			if (UserData.Instance != null && NotificationsManager.HasAllowedNotifications)
			{
				NotificationsManager.Instance.ScheduleFreeGiftNotification();
			}
		}
	
		#endregion

	#region IUserData

	public void Init()
	{
		string timeGift = PlayerPrefsManager.GetString("fgd", string.Empty);
		DateTime time;
		if (DateTime.TryParse (timeGift, out time))
		{
			DateTime currTime = DateTime.Now;
			// A saved time that has already passed starts no timer, which leaves the gift
			// claimable.
			if (time > currTime)
			{
				this.StartFreeGiftTimer ((time - currTime).TotalSeconds);
			}
		}
	}

	#endregion
}
