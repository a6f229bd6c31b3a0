using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CULTURE INDEPENDED NOTICE: all debug log must be in english (Because detect localizations in a logs may be very hard)
///   but in-game messages and button captions for player must be Culture Dependent (eg with GameStrings.GetLocalizedString(GameStrings.Common_OpenStore) or "Open In Store")
/// </summary>

public class AppsFlyerStatisticsManagerCore : StatisticsManagerCoreBase
{
	/// <summary>
	/// Unlike the ad manager there is no shutdown guard; accessing Instance during quit creates a
	/// new object.
	/// </summary>
	private static AppsFlyerStatisticsManagerCore mInstance = null;

	private const string INAPP_EVENT_KEY = "af_purchase"; //Event type for the in app purchase
    private const string INAPP_PURCHASE_ID_PARAM_KEY = "af_content_id"; //The appsflyer key to define the product Id or content Id.
    private const string INAPP_AMOUNT_PARAM_KEY = "af_revenue"; //The appsflyer key to define the reveneue
    private const string INAPP_CURRENCY_PARAM_KEY = "af_currency"; //The key to define the purchase currency

    public static AppsFlyerStatisticsManagerCore Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject GO = new GameObject("_AppsFlyerStatisticsManager"); //Creates GameObject for holding instance
                mInstance = GO.AddComponent(typeof(AppsFlyerStatisticsManagerCore)) as AppsFlyerStatisticsManagerCore; //Add component AppsFlyerStatisticsManagerCore
                // Passes the component rather than its GameObject; Unity then keeps the whole
                // object alive across scene loads.
                DontDestroyOnLoad(mInstance);
                AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
                AppsFlyer.setAppID("YOUR_APP_ID");
                // Key and app id are set before the conversion data request, which depends on
                // them.
                AppsFlyer.getConversionData();
            }
            return mInstance;
        }
    }




    public override StatisticFlags Flag
    {
        get
        {
            return StatisticFlags.AppsFlyer;
        }
    }


    public override void TrackEvent(string eventName, object info)
    {
        base.TrackEvent(eventName, info);

        if (info != null)
        {
            // A null info is sent as an empty string, as the tracking call takes a string value.
            AppsFlyer.trackEvent(eventName, info.ToString());
        }
        else
        {
            AppsFlyer.trackEvent(eventName, String.Empty);
        }
    }

    public override void TrackPurchase(string productId, String productPrice, String productCurrencyCode)
    {
        base.TrackPurchase(productId, productPrice, productCurrencyCode);

        var registeredEvent = new Dictionary<string, string>();

        // Empty or null fields are left out of the event instead of sent blank, so a purchase may
        // be reported with no revenue or currency.
        if (!String.IsNullOrEmpty(productId))
        {
            registeredEvent[INAPP_PURCHASE_ID_PARAM_KEY] = productId;
        }
        if (!String.IsNullOrEmpty(productPrice))
        {
            registeredEvent[INAPP_AMOUNT_PARAM_KEY] = productPrice;
        }
        if (!String.IsNullOrEmpty(productCurrencyCode))
        {
            registeredEvent[INAPP_CURRENCY_PARAM_KEY] = productCurrencyCode;

        }

        AppsFlyer.trackRichEvent(INAPP_EVENT_KEY, registeredEvent);
    }

    public override void TrackAppLaunch()
    {
        base.TrackAppLaunch();
        AppsFlyer.trackAppLaunch();
    }



}
