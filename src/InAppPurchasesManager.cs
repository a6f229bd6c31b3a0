using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;

public class InAppPurchasesManager : MonoBehaviour {
	private static InAppPurchasesManager mInstance = null;
	private static bool mInitDone = false;

	#region Static classes
	public static void CreateInstance() {
		if( mInstance == null ) {
			GameObject instanceHolder = new GameObject("InAppPurchasesManager");
			DontDestroyOnLoad(instanceHolder);
			#if UNITY_ANDROID && !UNITY_EDITOR && !NOT_PUBLIC_VERSION
			mInstance = instanceHolder.AddComponent(typeof(AndroidInAppPurchasesManager)) as AndroidInAppPurchasesManager;
			#endif
			#if UNITY_IPHONE && !UNITY_EDITOR
			mInstance = instanceHolder.AddComponent(typeof(IOSInAppPurchasesManager)) as IOSInAppPurchasesManager;
			#endif
			if( mInstance != null ) {
				mInitDone = mInstance.Init();
				if( !mInitDone ) {
					LogWraper.LogError("ERROR: InAppPurchasesManager: CreateInstance: Instance Init failed");
				} else {
						ReloadProductList();
					}
			} else {
				LogWraper.LogError("ERROR: InAppPurchasesManager: CreateInstance: Instance is null");
			}
		}
	}
	
	public static void DestroyInstance() {
		if( mInstance != null ) {
			mInstance.PrepareForDestroy();
			Destroy(mInstance.gameObject);
			mInstance = null;
		}
	}
	
	public static InAppPurchasesManager Instance { get{ 
			CreateInstance();
			return mInstance; } }
	
	public static List<InAppPurchaseProduct> ProductsList { get {
			var products = new List<InAppPurchaseProduct>();
			if (mInitDone) {
				if (mInstance._products == null) {
					mInstance._products = new List<InAppPurchaseProduct>();
				}
				products = mInstance._products;
			}
			
			return products;
		}}
	
	public static void ReloadProductList() {
		if( mInitDone ) {
			UILoadingIndicatorFactory.ShowInAppIndicator();
			if( mInstance._productsListReloading == true ) return;
			mInstance._productsListReloading = true;

			//check if we need to update list
			var newProductList = new List<InAppPurchaseProduct>();
			newProductList.AddRange(InAppPurchaseShopData.Instance.InAppPurchaseProducts);
			if (!mInstance._shouldUpdateStoreData) {
				var currentList = ProductsList
					.Select(p => p.StoreProductId)
						.ToList();
				if (newProductList.Count == ProductsList.Count) {
					foreach (var p in newProductList) {
						if (!currentList.Contains(p.StoreProductId)) {
							mInstance._shouldUpdateStoreData = true;
							break;
						}
					}
				} else {
					mInstance._shouldUpdateStoreData = true;
				}
			}

			if (mInstance._shouldUpdateStoreData){
			SmartFoxConnection.CheckForInternetConnection(
				()=>{
					ProductsList.Clear();
					mInstance._products = newProductList;
					mInstance.UpdateProductsStoreData();
				},
				()=>{
                    mInstance.CompleteProductsListReloading(NO_INTERNET_ERROR);
				});
			}else{
				mInstance.CompleteProductsListReloading(string.Empty);
			}
		} else {
            if(mInstance != null)
            	mInstance.CompleteProductsListReloading(INIT_ERROR);
        }
	}
	
	public static void PurchaseProductById( string productId, int count = 1 ) {
        StatisticsManager.Instance.TrackEvent(string.Format("{0}_RealPurchaseInitiated", productId));
		if( mInitDone ) {
			UILoadingIndicatorFactory.ShowInAppIndicator();
			SmartFoxConnection.CheckForInternetConnection(
				()=>{
					mInstance.PerformPurchaseProduct(productId);
				},
				()=>{
					mInstance.CompleteFailedPurchase(NO_INTERNET_ERROR);
				});
		} else {
            if(mInstance!= null)
        	mInstance.CompleteFailedPurchase(INIT_ERROR);
        }
	}
	
	public static InAppPurchaseProduct GetSufficientProduct(ERewardType rewardType, List<int> rewardsIds, int rewardsCount = 0)
	{
		var result = new List<InAppPurchaseProduct>();
		
		if (mInitDone) {
			
			var items = ProductsList
				.Where(p => p.rewardsProfit.Where(r => (r.rewardType != rewardType && r.rewardType != ERewardType.PackOffer)).Count() == 0)
					.ToList();
			
			foreach (var p in items) {
				var sufCount = 0;
				foreach (var item in rewardsIds) {
					foreach (var r in p.rewardsProfit) {
						if (r.rewardType == rewardType && item == r.rewardEntityType && r.rewardEntityCount >= rewardsCount) {
							++sufCount;
						}
					}
				}
				if (sufCount == rewardsIds.Count){
					result.Add (p);
				}
			}
			
			result = new List<InAppPurchaseProduct>(result
				.OrderBy(product => product.storePrice)
					.ToList());
		}
		
		return result.Count > 0 ? result[0] : null;
	}
	
	public static InAppPurchaseProduct GetSufficientProduct(ERewardType rewardType, int rewardId, int rewardCount)
	{
		List<InAppPurchaseProduct> sufficientProducts = new List<InAppPurchaseProduct>();
		
		if (mInitDone) {
			sufficientProducts = ProductsList
									.Where(p => p.rewardsProfit.Where(r => (r.rewardType != rewardType && r.rewardType != ERewardType.PackOffer)).Count() == 0)
										.ToList();
			
			sufficientProducts = sufficientProducts
									.Where(p => p.rewardsProfit.Where(r => (r.rewardEntityType == rewardId && r.rewardEntityCount >= rewardCount)).Count() > 0)
										.ToList();
			
			sufficientProducts = new List<InAppPurchaseProduct>(sufficientProducts
				.OrderBy(product => product.storePrice)
					.ToList());
		}
		
		return sufficientProducts.Count > 0 ? sufficientProducts[0] : null;
	}

	public static InAppPurchaseProduct GetSufficientProduct(int price, EMoneyType moneyType)
	{
		return GetSufficientProduct(ERewardType.MONEY, (int)moneyType, price - UserData.Instance.GetMoneyCount(moneyType));
	}
	
	public static InAppPurchaseProduct GetProduct(string storeProductId){
		if (mInitDone) {
			foreach (var p in ProductsList){
				if (p.StoreProductId == storeProductId){
					return p;
				}
			}
		}
        return null;
	}
	
	public static List<InAppPurchaseProduct> GetSortedMoneyProductsList(EMoneyType type) {
		var products = new List<InAppPurchaseProduct>();
		if (mInitDone && mInstance != null && mInstance._products != null) {
			products = mInstance._products
				.Where(p => p.rewardsProfit.All(r => 
					r.rewardType == ERewardType.MONEY && 
						r.rewardEntityType == (int)type))
					.OrderBy(p => p.rewardsProfit.Sum(r_ => (int)r_.rewardEntityCount))
					.ToList();
		}
		return products;
	}

	public static void RestorePurchases() {
		if( mInitDone ) {
			if( mInstance._transactionsRestoring == true ) return;
			SmartFoxConnection.CheckForInternetConnection(
				()=>{
					mInstance.RestoreCompletedTransactions();
				},
				()=>{
					mInstance.CompleteFailedRestoreTransactions(NO_INTERNET_ERROR);
				});
		} else {
            if (mInstance != null)
                mInstance.CompleteFailedRestoreTransactions(INIT_ERROR);
        }
	}
	#endregion
	
	#region Member variables
	protected List<InAppPurchaseProduct> _products = null;
	protected bool _shouldUpdateStoreData = true;
	protected bool _productsListReloading = false;
	protected bool _transactionsRestoring = false;
	protected bool _purchasing = false;
	protected string _purchasingProductId = string.Empty;
	#endregion
	private Queue<string> purchasesQueue = new Queue<string>();
	
	#region Virtual functions
	protected virtual bool Init() { return false; }
	protected virtual void PrepareForDestroy() {}
	protected virtual void UpdateProductsStoreData() {
		UILoadingIndicatorFactory.ShowInAppIndicator();
	}
	
	protected void PerformPurchaseProduct(string productId){
		if (_purchasing) {
			purchasesQueue.Enqueue(productId);
		} else {
			PurchaseProduct(productId);
		}
	}
	
	protected virtual void PurchaseProduct( string productId ) {
		_purchasingProductId = productId;
		_purchasing = true;
		UILoadingIndicatorFactory.ShowInAppIndicator();
	}
	
	protected void CompleteFailedPurchase(string error){
		LogWraper.LogError("ERROR: InAppPurchasesManager: purchase failed with error: "+error);
		_purchasingProductId = string.Empty;
		_purchasing = false;
		purchasesQueue.Clear();
		
		UILoadingIndicatorFactory.HideInAppIndicator();
		var title = GameStrings.GetLocalizedString( GameStrings.InAppPurchase_PurchaseFailedNotificationAV_Title );
		var message = GameStrings.GetLocalizedString( GameStrings.InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage );
		var okButton = GameStrings.GetLocalizedString( GameStrings.Common_Continue );
		UIMessageAlertViewController.ShowTextButtonsAlert( title, message, okButton, null, gameObject, "OnPurchaseFailedEventAlertView", null, false );	
	}
	
	protected void CompleteCanceledPurchase(string error){
		_purchasingProductId = string.Empty;
		_purchasing = false;
		purchasesQueue.Clear();
		
		UILoadingIndicatorFactory.HideInAppIndicator();
		var title = GameStrings.GetLocalizedString( GameStrings.OopsAV_Title );
		var message = GameStrings.GetLocalizedString( GameStrings.InAppPurchase_AbortPurchase );
		var okButton = GameStrings.GetLocalizedString( GameStrings.Common_Ok );
		UIMessageAlertViewController.ShowTextButtonsAlert( title, message, okButton, null, null, null, null, true );	
		
		if( purchaseCanceledEvent != null ) purchaseCanceledEvent();
	}
	
	protected void CompleteSuccessfulPurchase(string productId){
		UILoadingIndicatorFactory.HideInAppIndicator();

		lastPurchaseProduct = ProductsList.Find(p => p.StoreProductId == productId);
		if (lastPurchaseProduct != null) {
			foreach(var reward in lastPurchaseProduct.rewardsProfit) {
				UserData.Instance.Claim(reward);
			}
		}
		
		if (InAppPurchaseShopData.Instance.InAppPurchaseProducts.Any (p => p.StoreProductId == productId)) {

			var title = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_Title);
			var message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage);
			var okButton = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
			foreach (var product in ProductsList){
				if (product.StoreProductId.Equals(productId)){
					if (!string.IsNullOrEmpty(product.storeTitle)){
						StatisticsManager.Instance.TrackPurchase(productId, product.storePrice.ToString(System.Globalization.CultureInfo.InvariantCulture), product.storeCurrencyCode);
						var customizedMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage);
						message = string.Format(customizedMessage, product.storeTitle);
					}
					break;
				}
			}	
			
			UIMessageAlertViewController.ShowTextButtonsAlert(title, message, okButton, null, gameObject, "OnPurchaseCompletedEventAlertView", null, false);
		}

		if (purchasesQueue.Count == 0){
			_purchasingProductId = string.Empty;
			_purchasing = false;
		} else {
			PurchaseProduct(purchasesQueue.Dequeue());	
		}
	}
	
	protected void CompleteProductsListReloading(string error){
		UILoadingIndicatorFactory.HideInAppIndicator();
		
		_productsListReloading = false;
		_shouldUpdateStoreData = false;
		
		if (!string.IsNullOrEmpty(error)) {
            LogWraper.LogError("ERROR: InAppPurchasesManager: productListRequestFailed: "+error);
			ProductsList.Clear();
		}
		
		if (productsListReloadedEvent != null) productsListReloadedEvent(error);
	}
	
	protected virtual void RestoreCompletedTransactions() {
		UILoadingIndicatorFactory.ShowInAppIndicator();
	}
	
	protected void CompleteFailedRestoreTransactions(string error) {
		LogWraper.LogError("ERROR: InAppPurchasesManager: restore failed with error: "+error);
		
		UILoadingIndicatorFactory.HideInAppIndicator();
		var title = GameStrings.GetLocalizedString( GameStrings.InAppPurchase_RestoreFailedNotificationAV_Title );
		var message = GameStrings.GetLocalizedString( GameStrings.InAppPurchase_RestoreFailedNotificationAV_DefaultMessage );
		var okButton = GameStrings.GetLocalizedString( GameStrings.Common_Continue );
		UIMessageAlertViewController.ShowTextButtonsAlert( title, message, okButton, null, gameObject, "OnRestoreFailedEventAlertView", null, false );
	}
	
	#endregion
	
	#region Events
	void OnPurchaseCompletedEventAlertView(int buttonIndex) {
		if( purchaseCompletedEvent != null ) purchaseCompletedEvent(lastPurchaseProduct);
	}
	
	void OnPurchaseFailedEventAlertView(int buttonIndex) {
		if( purchaseFailedEvent != null ) purchaseFailedEvent();
	}
	
	void OnRestoreFailedEventAlertView(int buttonIndex) {
		if( restoreFailedEvent != null ) restoreFailedEvent();
	}
	
    void OnApplicationPause(bool paused)
    {
        if(!paused) {
            _shouldUpdateStoreData = true;
        }
    }

    public static string INIT_ERROR = "INIT_ERROR";
    public static string NO_INTERNET_ERROR = "NO_INTERNET_ERROR";

    #endregion
    
    public delegate void OnProductsListReloadedEvent(string error);
	public OnProductsListReloadedEvent productsListReloadedEvent;
	public delegate void OnPurchaseComplete(InAppPurchaseProduct purchaseProduct);
	public OnPurchaseComplete purchaseCompletedEvent;
	public delegate void OnPurchaseFailedEvent();
	public OnPurchaseFailedEvent purchaseFailedEvent;
	public delegate void OnRestoreFailedEvent();
	public OnPurchaseFailedEvent restoreFailedEvent;
	public delegate void OnPurchaseCanceled();
	public OnPurchaseCanceled purchaseCanceledEvent;
	
	InAppPurchaseProduct lastPurchaseProduct;
}
