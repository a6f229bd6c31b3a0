/*
 * Base screen controller that links each screen to purchases, REST errors, ads and the age
 * questionnaire. Listeners for purchase results and REST errors are attached in
 * SetupAllEventListners and detached in RemoveAllEventListeners; DestroyConnection also detaches
 * them, stops pending requests, disconnects and clears alerts. Spending flows go from
 * SuggestInAppPurchase to an alert whose button handler is named by string, then to a store
 * purchase or a currency swap. OnInAppPurchasedAction holds the one deferred step to run after
 * money arrives. A completed purchase may then open the age questionnaire, whose answers are
 * tracked together with lastPurchased.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SyvaNix.Common;
using TELBEVEX.Network;

public class ScreenUIManager : UIManager
{
    #region IMPLEMENTATION
    /// <summary>
    /// Product from the most recent completed purchase, kept so the questionnaire analytics events
    /// can carry its store id; stays null until a purchase completes.
    /// </summary>
    private InAppPurchaseProduct lastPurchased;
    /// <summary>
    /// Handle of the pending font refresh, kept so a new ad close can stop the old wait before
    /// starting another.
    /// </summary>
    private Coroutine refreshFontsCoroutine;

    #region UNITY CALLBACKS

    protected override void DoOnEnable()
    {
        base.DoOnEnable();
        // Runs on every enable, so each time a screen is shown it is tracked by its GameObject
        // name and the bottom banner is hidden.
        StatisticsManager.Instance.TrackScreen(gameObject.name, StatisticFlags.ALL);
        AdvertiseManager.Instance.HideBottomBanner();
    }

    protected override void DoOnLevelWillUnload()
    {
        base.DoOnLevelWillUnload();
        // DoOnDisable runs before DestroyConnection, so the disable logic still runs even when the
        // level unloads without a normal disable.
        DoOnDisable();
        DestroyConnection();
    }

    #endregion

    protected override void SetupAllEventListners()
    {
        InAppPurchasesManager.Instance.purchaseCompletedEvent += OnInAppPurchaseCompleted;
        InAppPurchasesManager.Instance.purchaseFailedEvent += OnInAppPurchaseFailed;
        InAppPurchasesManager.Instance.purchaseCanceledEvent += OnInAppPurchaseCanceled;
        RestAPICore.onRequestError += OnRestRequestError;
    }

    protected override void RemoveAllEventListeners()
    {
        InAppPurchasesManager.Instance.purchaseCompletedEvent -= OnInAppPurchaseCompleted;
        InAppPurchasesManager.Instance.purchaseFailedEvent -= OnInAppPurchaseFailed;
        InAppPurchasesManager.Instance.purchaseCanceledEvent -= OnInAppPurchaseCanceled;

        RestAPICore.onRequestError -= OnRestRequestError;

        // Also stops any REST requests started for this screen, so their callbacks do not reach it
        // after the listeners are gone.
        RestAPICore.StopRequests(this);
    }

    protected  void OnRestRequestError(ERestErrorCodes erroCode)
    {
        // Picks one of three outcomes: InvalidToken and FacebookIDAlreadyExists are ignored here,
        // NoInternetConnection shows a plain alert, and every other code falls through to the
        // maintenance alert.
        switch (erroCode)
        {
            case ERestErrorCodes.InvalidTokenError:
                break;

            case ERestErrorCodes.FacebookIDAlreadyExistsError:
                break;

            case ERestErrorCodes.NoInternetConnection:
                string alertTitle = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
                string alertMessage = GameStrings.GetLocalizedString(GameStrings.Connection_CreateError);
                string alertConfirmButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
                DestroyConnectionAndAlertUser(alertTitle, alertMessage, alertConfirmButtonTitle);
                break;

            case ERestErrorCodes.AuthenticationError:
            case ERestErrorCodes.AccessDeniedError:
            case ERestErrorCodes.OAuth2Error:
            case ERestErrorCodes.AccountNotFoundError:
            case ERestErrorCodes.AccountCreationError:
            case ERestErrorCodes.AccountUpdateError:
            case ERestErrorCodes.InvalidRequestError:
            case ERestErrorCodes.InternalServerError:
            case ERestErrorCodes.NotFoundError:
            case ERestErrorCodes.SQLError:
            case ERestErrorCodes.WebRequestError:
            default:
                // The REST domain and the raw code go into the Error so the maintenance message
                // can print them for support.
                Error error = new Error((int)EErrorDomains.REST, (int)erroCode, string.Empty);
                DestroyConnectionAndShowMaintenanceWorkAlert(error);
                break;
        }
    }

    public void DestroyConnection()
    {
        // Detaches purchase and REST listeners first, so no error or purchase callback can run
        // while the connection is being torn down.
        RemoveAllEventListeners();

        // Unity's overloaded equality makes a destroyed component compare equal to null, so
        // CancelInvoke is skipped on an object that has already been destroyed.
        if (this != null)
            CancelInvoke();

        SmartFoxConnection.Disconnect();

        // Clears existing alert views; because DestroyConnectionAndAlertUser calls this method
        // first, its new alert is shown after this clearing.
        UIAlertViewFactory.Destroy();
    }

    protected void DestroyConnectionAndShowMaintenanceWorkAlert(Error error)
    {
        string texturePath = ResourcesStrings.maintenanceWork_TexurePath;

        string alertTitle = GameStrings.GetLocalizedString(GameStrings.MaintenanceWorkAV_title);
        // Appends the error origin on its own line, giving text such as the localized message
        // followed by "(domain:D code:C)".
        string alertMessage = GameStrings.GetLocalizedString(GameStrings.MaintenanceWorkAV_message) + "\n" + "(domain:" + error.domain + " code:" + error.code + ")";

        string alertConfirmButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Continue);

        DestroyConnectionAndAlertUser(texturePath, alertTitle, alertMessage, alertConfirmButtonTitle);
    }

    /// <summary>
    /// Overload for alerts without an image: passing an empty texture path sends the call to the
    /// plain message alert below.
    /// </summary>
    protected void DestroyConnectionAndAlertUser(string alertTitle, string alertMessage,  string alertConfirmButtonTitle)
    {
        DestroyConnectionAndAlertUser(string.Empty, alertTitle, alertMessage, alertConfirmButtonTitle);
    }

    protected void DestroyConnectionAndAlertUser(string texturePath, string alertTitle, string alertMessage, string alertConfirmButtonTitle)
    {
        // The connection is destroyed before the alert opens, and the confirm button calls
        // ReloadScene on the ScreensManager object to start over.
        DestroyConnection();

        // A non-empty texture path selects the sprite alert that shows an image; null or empty
        // selects the text-only alert.
        if (!string.IsNullOrEmpty(texturePath))
        {
            UISpriteAlertViewController.ShowTextButtonsAlert(texturePath, alertTitle, alertMessage, alertConfirmButtonTitle, null, ScreensManager.Instance.gameObject, "ReloadScene", null, true);
        }
        else
        {
            UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertConfirmButtonTitle, null, ScreensManager.Instance.gameObject, "ReloadScene", null, true);
        }
    }

    /// <summary>
    /// Deferred step to run once the player has enough money; it is cleared whenever a purchase
    /// fails, is canceled or is declined, and it is cleared just before it runs.
    /// </summary>
    public System.Action OnInAppPurchasedAction { get; set; }

    public InAppPurchaseProduct SuggestedInAppPurchase { get; set; }

    public int SuggestSoftMoneyPrice { get; set; }

    public EMoneyType SuggestMoneyType { get; set; }

    /// <summary>
    /// Offers a way to cover a shortfall of price in the given currency, trying in order: paying
    /// soft money with hard money, one chosen store product, the store shop, and finally a
    /// not-available alert.
    /// </summary>
    public void SuggestInAppPurchase(int price, EMoneyType moneyType, bool chooseInAppProductAutomatically = false)
    {
        SuggestMoneyType = moneyType;

        if (moneyType == EMoneyType.SOFT)
        {
            SuggestSoftMoneyPrice = price;
            // Hard money needed for the soft gap, rounded up: price 250, soft balance 100,
            // conversion 60 gives 150 / 60 = 2.5, so 3 hard.
            int hardMoneyPrice = Mathf.CeilToInt((float)(SuggestSoftMoneyPrice - UserData.Instance.SoftMoneyCount) / (int)GameData.Instance.HardToSoftConversion);

            if (hardMoneyPrice <= UserData.Instance.HardMoneyCount)
            {
                string alertTitle = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
                string alertMessage = string.Format(GameStrings.GetLocalizedString(GameStrings.BuyWithHardMoney), hardMoneyPrice);
                string alertButton1 = GameStrings.GetLocalizedString(GameStrings.Common_Buy);
                string alertButton2 = GameStrings.GetLocalizedString(GameStrings.Common_Cancel);
                // The handler name string matches OnBuyItemWithHardInstedOfSoftAlertView below, so
                // renaming that method also means changing this string.
                UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertButton1, new[] { alertButton2 }, gameObject, "OnBuyItemWithHardInstedOfSoftAlertView");
                return;
            }
        }

        // A product is looked up only when the caller asks for automatic choice; otherwise the
        // shop path below is taken.
        InAppPurchaseProduct suggestedInAppProduct = chooseInAppProductAutomatically ? InAppPurchasesManager.GetSufficientProduct(price, moneyType) : null;
        // A product without a store title is treated as unavailable, since the offer would have
        // nothing to show for it.
        if (suggestedInAppProduct != null && !string.IsNullOrEmpty(suggestedInAppProduct.storeTitle))
        {
            SuggestedInAppPurchase = suggestedInAppProduct;

            string alertTitle = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
            string alertMessage = GameStrings.GetLocalizedString(GameStrings.NotEnoughMoneyAV_Message);
            string alertButton1 = GameStrings.GetLocalizedString(GameStrings.Common_AddMoney);
            string alertButton2 = GameStrings.GetLocalizedString(GameStrings.Common_Close);
            UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertButton1, new[] { alertButton2 }, gameObject, "OnSuggestInAppPurchaseAlertView");
        }
        else
        {
            // No single product will be bought directly on this path, so the pending action is
            // dropped rather than run after an unrelated purchase.
            OnInAppPurchasedAction = null;

            // An empty product list for this currency means the store cannot offer anything, so an
            // error alert replaces the shop offer.
            if (InAppPurchasesManager.GetSortedMoneyProductsList(moneyType).Count > 0)
            {
                string alertTitle = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
                string alertMessage = GameStrings.GetLocalizedString(GameStrings.NotEnoughMoneyAV_Message);
                string alertButton1 = GameStrings.GetLocalizedString(GameStrings.Common_AddMoney);
                string alertButton2 = GameStrings.GetLocalizedString(GameStrings.Common_Close);
                UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertButton1, new[] { alertButton2 }, gameObject, "OnSuggestOpenInAppPurchasesShopAlertView");
            }
            else
            {
                string alertMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);
                alertMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);

                ShowInAppPurchasesNotAvailableAlertView(alertMessage);
            }
        }
    }

    protected virtual void OnSuggestOpenInAppPurchasesShopAlertView(int pressedButtonIndex)
    {
        if (pressedButtonIndex == 0)
        {
            // Button 0 is Add Money; it opens the purchase window filtered to the currency
            // recorded by SuggestInAppPurchase.
            MoneyModalWindowUIManager.Instance.ShowInAppPurchases(SuggestMoneyType);
        }
    }

    public void ShowInAppPurchasesNotAvailableAlertView(string alertMessage)
    {
        string alertTitle = GameStrings.GetLocalizedString(GameStrings.ErrorAV_Title);
        string alertButton = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
        UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertButton, null, gameObject, "OnInAppPurchasesNotAvailableAlertView");
    }

    protected virtual void OnInAppPurchasesNotAvailableAlertView(int pressedButtonIndex)
    { }

    /// <summary>
    /// Button 0 buys one unit of the product stored by SuggestInAppPurchase; the result comes back
    /// through the purchase events, where the pending action runs or is cleared.
    /// </summary>
    protected virtual void OnSuggestInAppPurchaseAlertView(int pressedButtonIndex)
    {
        if (pressedButtonIndex == 0)
        {
            if (SuggestedInAppPurchase == null)
            {
                OnInAppPurchasedAction = null;
                LogWraper.LogError("ERROR: UIController: OnSuggestInAppPurchaseAlertView: SuggestedPurchaseProduct is null");
            }
            else
            {
                InAppPurchasesManager.PurchaseProductById(SuggestedInAppPurchase.StoreProductId, 1);
            }
        }
        else
        {
            OnInAppPurchasedAction = null;
        }
    }

    protected virtual void OnBuyItemWithHardInstedOfSoftAlertView(int pressedButtonIndex)
    {
        if (pressedButtonIndex == 0)
        {
            // Converts hard money into exactly the missing soft amount: with price 250, soft 100
            // and conversion 60, hard drops by 3 and soft rises by 150 to 250.
            int softPriceDifference = SuggestSoftMoneyPrice - UserData.Instance.SoftMoneyCount;
            UserData.Instance.HardMoneyCount = UserData.Instance.HardMoneyCount - Mathf.CeilToInt((float)softPriceDifference / (int)GameData.Instance.HardToSoftConversion);
            UserData.Instance.SoftMoneyCount += softPriceDifference;
            MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, EMoneyType.HARD);

            // The soft balance now equals the price, so the pending action can go ahead.
            UpdateMoneyAndPerformAction();
        }
    }

    protected virtual void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
    {
        // Money is refreshed and the pending action runs before the questionnaire check, so the
        // purchase result is applied first.
        UpdateMoneyAndPerformAction();

        lastPurchased = purchaseProduct;
        ShowAgeQuestionnaireIfNeeded();
    }

    protected virtual void UpdateMoneyAndPerformAction()
    {
        // While the purchase screen is open, its count is not refreshed from here.
        if (!MoneyModalWindowUIManager.Instance.IsInAppScreenActive)
        {
            MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
        }

        if (OnInAppPurchasedAction != null)
        {
            // The action is copied and cleared before it is invoked, so it runs at most once and
            // any new action it sets is not wiped afterwards.
            System.Action onInAppPurchasedAction = OnInAppPurchasedAction;
            OnInAppPurchasedAction = null;
            onInAppPurchasedAction();
        }
    }

    protected virtual void OnInAppPurchaseFailed()
    {
        OnInAppPurchasedAction = null;
    }

    protected virtual void OnInAppPurchaseCanceled()
    {
        OnInAppPurchasedAction = null;
    }

    /// <summary>
    /// Asks for the player's age after a purchase, but only while no age range is stored and the
    /// settings screen is not the current one.
    /// </summary>
    protected virtual void ShowAgeQuestionnaireIfNeeded()
    {
        if (!UserData.Instance.IsAgeRangeSetUp && 
            ScreensManager.Instance.CurrentScreenName != "SettingsUI")
        {
            string[] questionnaryItems = new[]
            {
                GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertOptions(EUserAgeType.AGE_0_14)),
                GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertOptions(EUserAgeType.AGE_15_19)),
                GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertOptions(EUserAgeType.AGE_20_30)),
                GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertOptions(EUserAgeType.AGE_30_plus))
            };

            RewardItem reward = GameData.Instance.AgeQuestionnaireyReward;
            // The claim button text carries the reward count, formatted into the localized claim
            // string.
            string rewardText = string.Format(GameStrings.GetLocalizedString(GameStrings.Common_ClaimWithNumber), reward.rewardEntityCount);
            // A HARD reward shows the hard-currency icon; any other type shows the soft one.
            KeyValuePair<string, string> rewardPair = new KeyValuePair<string, string>(rewardText, reward.rewardEntityType == (int)EMoneyType.HARD ? ResourcesStrings.IngameHardCurrencyIcnSpriteName : ResourcesStrings.IngameSoftCurrencyIcnSpriteName);
            string title = GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertTitle);
            string message = GameStrings.GetLocalizedString(GameStrings.AgeQuestionnaireAlertMessage);

            // The two handler names get the button press and the chosen age index; they must match
            // the method names below.
            UIQuestionnaireAlertViewController.ShowAlert(title, message, questionnaryItems, rewardPair, gameObject, "OnQuestionnaireAlertView", "OnGetAnswerFromQuestionnaireAlertView");
        }
    }

    protected virtual void OnQuestionnaireAlertView(int button)
    {
        // Button 1 skips the popup and only records a skip event tagged with the last purchased
        // product id, or null if none.
        if (button == 1)
        {
            string productId = null;
            if (lastPurchased != null)
            {
                productId = lastPurchased.StoreProductId;
            }
            StatisticsManager.Instance.TrackEvent("SkipAgePopup", productId, StatisticFlags.GoogleEventEssential | StatisticFlags.MIXPANEL);
        }
        else if (button == 0)
        {
            RewardItem reward = GameData.Instance.AgeQuestionnaireyReward;
            // Button 0 claims the configured reward and animates the matching currency counter,
            // with 0.7 as the last argument.
            reward.Claim();
            MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, (EMoneyType)reward.rewardEntityType, 0.7f);
        }
    }

    void OnGetAnswerFromQuestionnaireAlertView(int index)
    {
        // Only defined EUserAgeType values other than NotSetUp are stored; any other index is
        // logged and leaves AgeRange unchanged.
        if (System.Enum.IsDefined(typeof(EUserAgeType), index) && index != ((int)EUserAgeType.NotSetUp))
        {
            UserData.Instance.AgeRange = (EUserAgeType)index;
            string productId = null;
            if (lastPurchased != null)
            {
                productId = lastPurchased.StoreProductId;
            }
            StatisticsManager.Instance.TrackEvent(StatisticsEventsNames.AgeRange(UserData.Instance.AgeRange), productId, StatisticFlags.GoogleEventEssential | StatisticFlags.MIXPANEL);
        }
        else
        {
            LogWraper.LogError("StatisticsManager: OnGetAnswerFromQuestionnaireAlertView: Index not in EUserAgeType");
        }
    }

    protected void ShowRewardAdNotAvailableAlert()
    {
        string alertTitle = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
        string alertMessage = GameStrings.GetLocalizedString(GameStrings.AdVideoNotAvailableAV_Message);
        string alertButton = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
        UIMessageAlertViewController.ShowTextButtonsAlert(alertTitle, alertMessage, alertButton, null, gameObject, "OnRewardAdNotAvailableAlertView");
    }

    protected virtual void OnRewardAdNotAvailableAlertView(int indexButton) 
    { }

    #region REWARDABLE VIDEO CALLBACKS

    /// <summary>
    /// Removes the handlers first so that calling this again does not add each handler twice;
    /// removing a handler that is not attached does nothing.
    /// </summary>
    protected void SetRewardableVideoCallbacks()
    {
        AdvertiseManager advMan = AdvertiseManager.Instance;

        RemoveRewardableVideoCallbacks();

        advMan.onRewardableVideoAdLoaded += OnRewardableVideoAdLoaded;
        advMan.onRewardableVideoAdNotLoaded += OnRewardableVideoAdNotLoaded;

        advMan.onRewardableVideoAdFinished += OnRewardedVideoFinished;
        advMan.onRewardableVideoAdClosed += OnRewardableVideoAdClosed;
    }

    protected void RemoveRewardableVideoCallbacks()
    {
        AdvertiseManager advMan = AdvertiseManager.Instance;

        advMan.onRewardableVideoAdLoaded -= OnRewardableVideoAdLoaded;
        advMan.onRewardableVideoAdNotLoaded -= OnRewardableVideoAdNotLoaded;

        advMan.onRewardableVideoAdFinished -= OnRewardedVideoFinished;
        advMan.onRewardableVideoAdClosed -= OnRewardableVideoAdClosed;
    }

    protected virtual void OnRewardableVideoAdLoaded() { }

    protected virtual void OnRewardableVideoAdNotLoaded() { }

    protected virtual void OnRewardedVideoFinished(int amount, string name) { }

    protected virtual void OnRewardableVideoAdClosed() 
    {
        // Stopping the earlier wait means several closes in a row lead to only one font refresh,
        // counted from the last close.
        if (refreshFontsCoroutine != null)
            StopCoroutine(refreshFontsCoroutine);

        refreshFontsCoroutine = StartCoroutine(RefreshFontsCoroutine());
    }

    #endregion

    #region INTERSTITIAL AD CALLBACKS

    /// <summary>
    /// Same remove-then-add order as the video callbacks, so repeated calls keep one subscription
    /// per event.
    /// </summary>
    protected void SetInterstitialAdCallbacks()
    {
        AdvertiseManager advMan = AdvertiseManager.Instance;

        RemoveInterstitialAdCallbascks();

        advMan.onInterstitialAdLoaded += OnInterstitialAdLoaded;
        advMan.onInterstitialAdNotLoaded += OnInterstitialAdNotLoaded;
        advMan.onInterstitialAdClosed += OnInterstitialAdClosed;
    }

    protected void RemoveInterstitialAdCallbascks()
    {
        AdvertiseManager advMan = AdvertiseManager.Instance;

        advMan.onInterstitialAdLoaded -= OnInterstitialAdLoaded;
        advMan.onInterstitialAdNotLoaded -= OnInterstitialAdNotLoaded;
        advMan.onInterstitialAdClosed -= OnInterstitialAdClosed;
    }

    protected virtual void OnInterstitialAdLoaded() { }

    protected virtual void OnInterstitialAdNotLoaded() { }

    protected virtual void OnInterstitialAdClosed() { }

    #endregion

    private IEnumerator RefreshFontsCoroutine()
    {
        // The loop checks 5 down to 0 before decrementing, so it yields six times and waits six
        // frames before refreshing fonts.
        int countFrames = 5;
        while (countFrames >= 0)
        {
            --countFrames;
            yield return null;
        }

        // Runs once the wait has ended, then the coroutine finishes; it refreshes fonts on labels
        // through the UILabel class.
        UILabel.RefreshFonts();
    }
    #endregion
}
