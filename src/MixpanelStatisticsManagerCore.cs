/*
 * Forwards analytics calls to the Mixpanel SDK, after first passing each one to the base class. A
 * lazily created singleton owns a holder GameObject that carries this component and, as a child,
 * an instance of the "Mixpanel" prefab from Resources. Purchases are sent as people charges, and
 * events are sent with their info as string properties.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;

public class MixpanelStatisticsManagerCore : StatisticsManagerCoreBase {
	private static MixpanelStatisticsManagerCore mInstance = null;

	public static MixpanelStatisticsManagerCore Instance {
		get {
			if( mInstance == null ) {
                GameObject instanceHolder = new GameObject("_MixpanelStatisticsManager");
                mInstance = instanceHolder.AddComponent(typeof(MixpanelStatisticsManagerCore)) as MixpanelStatisticsManagerCore;
                // The prefab is parented under the holder, so keeping the holder across scene
                // loads with DontDestroyOnLoad also keeps the SDK object.
                GameObject mixpanelInstance = Object.Instantiate(Resources.Load("Mixpanel") as GameObject);
                mixpanelInstance.transform.parent = instanceHolder.transform;
                DontDestroyOnLoad(mInstance);

			}
			return mInstance;
		}
	}

	public override StatisticFlags Flag {
		get {
			return StatisticFlags.MIXPANEL;
		}
	}
	
	public override void TrackPurchase(string productId, string productPrice, string productCurrencyCode) {
		base.TrackPurchase(productId, productPrice, productCurrencyCode);
		double price = 0.0;
		// The price arrives as text, for example "4.99" becomes 4.99. If it does not parse, no
		// charge is sent and only an error is logged, but the base call above has already run.
		if (double.TryParse(productPrice, out price)) {
			mixpanel.Value value = new mixpanel.Value();
			value["productId"] = productId;
			value["productCurrencyCode"] = productCurrencyCode;
            mixpanel.Mixpanel.people.TrackCharge(price, value);
		} else {
			LogWraper.LogError("ERROR: MixpanelStatisticsManagerCore: Can not parse productPrice string to double: "+productPrice);
		}
	}
	
	public override void TrackEvent(string eventName, object info) {
		base.TrackEvent(eventName, info);
		// With null info the event goes out with no properties. Otherwise info.ToString() is sent
		// under the single key "value".
		if (info != null) {
			mixpanel.Value value = new mixpanel.Value();
			value["value"] = info.ToString();
			mixpanel.Mixpanel.Track(eventName, value);
		} else {
			mixpanel.Mixpanel.Track(eventName);
		}
	}
	
	public override void TrackEvent(string eventName, Dictionary<string, object> info) {
		base.TrackEvent(eventName, info);
		// A null or empty dictionary falls back to a bare Track. Otherwise each entry becomes a
		// property holding its value's ToString().
		if ((info != null)&&(info.Count>0)) {
			mixpanel.Value value = new mixpanel.Value();
			foreach (var p in info) {
				value[p.Key] = p.Value.ToString();
			}
			mixpanel.Mixpanel.Track(eventName, value);
		} else {
			mixpanel.Mixpanel.Track(eventName);
		}
	}

    public override void TrackAppLaunch()
    {
        base.TrackAppLaunch();
        mixpanel.Mixpanel.Track("AppLaunch");
    }
}
