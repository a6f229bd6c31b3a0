/*
 * Drives the free-gift screen: when the gift data says a gift can be claimed, it shows the box
 * with a claim button; otherwise it shows a countdown label, a back button and a double button. A
 * claim stores the returned reward in currentReward. The double button opens an alert, and
 * accepting it loads a rewarded video whose callbacks later double and re-show that stored reward.
 * DoUpdate polls the gift data every frame and switches between the box and timer states once the
 * box's animations are not playing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public class FreeGiftUIManager : ScreenUIManager
{
	public UIGiftBox giftBox;
	public UILabel giftTimerLabel;
	public UIButtonExt backButton;
	public UIButtonExt claimButton;
	
	public UIButtonExt doubleButton;
	
	/// <summary>
	/// Reward from the last claim on this screen. The rewarded-video callbacks read it and clear it
	/// once the doubled amount is shown, so while it is null they do nothing.
	/// </summary>
	private RewardItem currentReward;
	
	#region Property
	
	private bool HaveGift
	{
		get
		{
			return FreeGiftData.Instance.CanClaimFreeGift;
		}
	}
	
	private string GiftTimerString
	{
		get
		{
			// Recomputed on each read from the live countdown, with localized unit words passed in
			// for days, hours, minutes and seconds.
			return StringTools.FloatTimeTo24hTextFormat(FreeGiftData.Instance.FreeGiftCountdownSeconds, GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds));
		}
	}
	
	#endregion
	
	#region Base UIManager implementation
	
	protected override void DoOnEnable()
	{
		MoneyModalWindowUIManager.Instance.Show();
		MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
		MoneyModalWindowUIManager.Instance.UpdateMoneyCount(false, EMoneyType.SOFT, 0);
		
		// The double button is turned on here, but ShowGiftBox hides it again when a gift is
		// waiting, so it stays visible only in the timer state.
		NGUITools.SetActive(doubleButton.gameObject, true);
		doubleButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardButtonTitle));
		
		UserStatsModalWindowUIManager.Instance.ShowExperienceData();
		TutorialUIManager.Instance.Hide();
		
        base.DoOnEnable();
		
		// On the no-gift path the claim and back buttons are not changed here; only the box is
		// hidden and the countdown shown.
		if (HaveGift)
			ShowGiftBox();
		else
		{
			HideGiftBox();
			ShowTimer();
		}
	}
	
	protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
		
		// Also unregisters the video callbacks that the double flow registered, so they are
		// dropped along with the other listeners.
		RemoveRewardableVideoCallbacks();
    }
	
	#endregion
	
	#region UI State
	
	private void ShowGiftBox()
	{
		NGUITools.SetActive(giftTimerLabel.gameObject, false);
		NGUITools.SetActive(claimButton.gameObject, true);
		NGUITools.SetActive(backButton.gameObject, false);
		NGUITools.SetActive(doubleButton.gameObject, false);
		NGUITools.SetActive(giftBox.CachedGameObject, true);
		
		giftBox.ShowIdleAnimation();
	}
	
	private void HideGiftBox()
	{
		NGUITools.SetActive(giftBox.CachedGameObject, false);
	}
	
	private void ShowTimer()
	{
		NGUITools.SetActive(doubleButton.gameObject, true);
		NGUITools.SetActive(giftTimerLabel.gameObject, true);
		
		UpdateGiftTimerLabel();
	}
	
	private void ShowBackButton()
	{
		NGUITools.SetActive(claimButton.gameObject, false);
		NGUITools.SetActive(backButton.gameObject, true);
	}
	
	#endregion
	
	#region Update
	
	private void UpdateGiftTimerLabel()
	{
		string timerString = string.Format(GameStrings.GetLocalizedString(GameStrings.FreeGift_TimerFormat), GiftTimerString);
		
		giftTimerLabel.InitializeLabelWithTextSafely(timerString);
	}
	
	protected override void DoUpdate()
	{
		base.DoUpdate();
		
		// Refreshes the countdown text every frame while the label is visible.
		if (NGUITools.GetActive(giftTimerLabel.gameObject))
			UpdateGiftTimerLabel();
		
		// The box is shown again only when neither animation is running, so a playing reward
		// animation is not cut off. When the gift is gone and the reward animation has ended, the
		// timer and back button take over once, because the timer-label check stops this from
		// repeating.
		if (HaveGift && !giftBox.IsIdleAnimationPlaying && !giftBox.IsRewardAnimationPlaying)
			ShowGiftBox();
		else if (!HaveGift && !giftBox.IsRewardAnimationPlaying && !NGUITools.GetActive(giftTimerLabel.gameObject))
		{
			ShowTimer();
			ShowBackButton();
		}
	}
	
	#endregion
	
	#region Button Handlers

    public void OnClaimButton()
    {
		TryClaimReward();
    }
	
	public void OnClick()
	{
		TryClaimReward();
	}
	
	public void OnDoubleButtonClick()
	{
		StatisticsManager.Instance.TrackEvent("AdsRewardableDoubleGift");
		
		string title = GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardButtonTitle);
		string message = GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardMessage);
		string ok = GameStrings.GetLocalizedString(GameStrings.Common_Ok);
		string no = GameStrings.GetLocalizedString(GameStrings.Common_No);
		// The last two arguments name this object and the method that receives the chosen button
		// index, so renaming OnDoubleMoneySuggestEventAlertView breaks the callback.
		UIMessageAlertViewController.ShowTextButtonsAlert(title, message, ok, new string[] { no }, gameObject, "OnDoubleMoneySuggestEventAlertView");
	}
	
	public void OnBackButton()
	{
		ScreensManager.Instance.PopScreen();
	}
	
	#region Reward
	
	private void TryClaimReward()
	{
		// A claim needs a claimable gift, a visible box and its idle animation playing, so taps
		// outside that resting state are ignored.
		if (HaveGift && NGUITools.GetActive(giftBox.CachedGameObject) && giftBox.IsIdleAnimationPlaying)
		{
			// The claimed reward is kept so the rewarded-video flow can double it later.
			currentReward = FreeGiftData.Instance.ClaimFreeGift();
			
			giftBox.ShowReward(currentReward);
			
			MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, (EMoneyType)currentReward.rewardEntityType, 2);
		}
	}
	
	#endregion
	
	#region Alert View
	
	private void OnDoubleMoneySuggestEventAlertView(int buttonIndex)
	{
		// Index 0 starts the ad flow and any other index does nothing. The loading indicator shown
		// here is hidden by the not-loaded or closed callbacks.
		if (buttonIndex == 0)
		{
			UILoadingIndicatorFactory.Show();
			
			// Callbacks are registered before the load starts, so the loaded or not-loaded result
			// reaches this screen.
			SetRewardableVideoCallbacks();
			AdvertiseManager.Instance.TryToLoadRewardableVideoAd();
		}
	}
	
	#endregion
	
	#endregion
	
	#region Rewardable video

	protected override void OnRewardableVideoAdLoaded()
	{
		base.OnRewardableVideoAdLoaded();
		
		AdvertiseManager.Instance.ShowRewardableVideoAd();
	}
	
	protected override void OnRewardableVideoAdNotLoaded()
	{
		base.OnRewardableVideoAdNotLoaded();
		
		UILoadingIndicatorFactory.Hide();
		
		// Callbacks are removed on failure, matching the removal in the closed handler.
		RemoveRewardableVideoCallbacks();
		
		ShowRewardAdNotAvailableAlert();
	}
	
	protected override void OnRewardedVideoFinished(int amount, string name)
	{
		base.OnRewardedVideoFinished(amount, name);
		
		// Acts only if a claim happened on this screen. Claim is called again on the stored reward
		// and then its count is doubled, so a count of 50 becomes 100 for the display in the
		// closed handler.
		if (currentReward != null)
		{
			currentReward.Claim();
			currentReward.rewardEntityCount = currentReward.rewardEntityCount * 2;
        }
    }
	
	protected override void OnRewardableVideoAdClosed()
	{
		base.OnRewardableVideoAdClosed();
		
		UILoadingIndicatorFactory.Hide();
		
		RemoveRewardableVideoCallbacks();
		
		// The doubled reward is shown only when it exists and the ad reported finished. Clearing
		// currentReward afterwards stops a second ad from doubling the same reward again.
		if (currentReward != null && AdvertiseManager.Instance.RewardableVideoAdFinished)
		{
			giftBox.ShowReward(currentReward, false);
			NGUITools.SetActive(doubleButton.gameObject, false);
			
			MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, (EMoneyType)currentReward.rewardEntityType, 1);
			
			currentReward = null;
		}
	}
	
	#endregion
}
