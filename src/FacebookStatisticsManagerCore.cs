/*
 * Sends app-launch and purchase statistics to Facebook App Events once the Facebook SDK is ready.
 * Creating the singleton registers an app-launch track to run after FBWrapper initialization, or
 * runs it at once if initialization has already happened. Purchases made before then wait on the
 * same initDelegates list.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookStatisticsManagerCore : StatisticsManagerCoreBase 
{
	private static FacebookStatisticsManagerCore mInstance = null;

	public FacebookStatisticsManagerCore()
	{
	}
	public static FacebookStatisticsManagerCore Instance
	{
		get
		{
			if(mInstance == null)
			{
				GameObject g = new GameObject("_FacebookStatisticsManager");
				mInstance = g.AddComponent(typeof(FacebookStatisticsManagerCore)) as FacebookStatisticsManagerCore;
				GameObject.DontDestroyOnLoad(mInstance);
				if(!FBWrapper.Instance.IsInitialized)
				{
					FBWrapper.Instance.initDelegates += () => 
					{
						mInstance.TrackAppLaunch();
					};
					FBWrapper.Instance.Init();
				}
				else
				{
					mInstance.TrackAppLaunch();
				}
			}
			return mInstance;
		}
	}
	public override StatisticFlags Flag
	{
		get
		{
			return StatisticFlags.FACEBOOK;
		}
	}
	
	public override void TrackAppLaunch()
	{
		base.TrackAppLaunch();
		if(FBWrapper.Instance.IsInitialized)
		{
			FB.ActivateApp();
		}
	}

	public override void TrackPurchase(string productId, string productPrice, string productCurrencyCode)
	{
		if(!FBWrapper.Instance.IsInitialized)
		{
			// A queued purchase comes back through this same method, so it reaches the else branch
			// only after initialization has run the list.
			FBWrapper.Instance.initDelegates += () => 
			{
				TrackPurchase(productId, productPrice, productCurrencyCode);
			};
		}
		else
		{
			base.TrackPurchase(productId, productPrice, productCurrencyCode);
			
			// Parsed with the invariant culture, so a price such as "0.99" reads the same in
			// every locale.
			float mProductPrice = float.Parse(productPrice, System.Globalization.CultureInfo.InvariantCulture);
			
			// An empty currency code is passed to LogPurchase as null, and an empty product id
			// sends no parameter dictionary at all.
			string mProductCurrencyCode = !string.IsNullOrEmpty(productCurrencyCode) ? productCurrencyCode : null;
			
			Dictionary<string, object> props = !string.IsNullOrEmpty(productId) ? new Dictionary<string, object>{{"productId", productId}} : null;
			
			FB.LogPurchase(mProductPrice, mProductCurrencyCode, props);
		}
	}
}
