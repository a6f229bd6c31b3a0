/*
 * Android implementation of InAppPurchasesManager built on the Prime31 Google billing plugin.
 * UpdateProductsStoreData first starts billing; the billing-supported callback then calls it again
 * to query the inventory. That query fills store prices on matching products and records the
 * purchases the player already owns. New and owned purchases are both committed to the game server
 * with their JSON and signature. On success a consumable is consumed through Google before
 * completion is reported, and any other product is kept in the owned list.
 */
using Prime31;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common = SyvaNix.Common;

/// <summary>
/// CULTURE INDEPENDED NOTICE: all debug log must be in english (Because detect localizations in a logs may be very hard)
///   but in-game messages and button captions for player must be Culture Dependent (eg with GameStrings.GetLocalizedString(GameStrings.Common_OpenStore) or "Open In Store")
/// </summary>
public class AndroidInAppPurchasesManager : InAppPurchasesManager
{
    /// <summary>
    /// Purchases Google reports as owned. The list is rebuilt on each inventory query, loses an
    /// entry when it is consumed, and has an entry replaced when a non-consumable is committed
    /// again.
    /// </summary>
    private List<GooglePurchase> purchased = new List<GooglePurchase>();

    /// <summary>
    /// isInited becomes true once Google answers init either way; canMakePayments records which
    /// answer it was.
    /// </summary>
    private bool isInited = false;
    private bool canMakePayments = false;


    /// <summary>
    /// Only subscribes to plugin events; billing itself starts in UpdateProductsStoreData.
    /// PrepareForDestroy removes the same eight handlers.
    /// </summary>
    protected override bool Init()
    {
        GoogleIABManager.billingSupportedEvent += OnGIABillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += OnGIABillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += OnGIAQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += OnGIAQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnGIAPurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent += OnGIAPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += OnGIAConsumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += OnGIAConsumeFailedEvent;

        //If true, the Google anti hack system is automatically turned on and the purchase will be verified on Google's servers. 
        GoogleIAB.setAutoVerifySignatures(false);

        return true;
    }

    protected override void PrepareForDestroy()
    {
        //unsubscribing from events
        GoogleIABManager.billingSupportedEvent -= OnGIABillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= OnGIABillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= OnGIAQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= OnGIAQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnGIAPurchaseAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent -= OnGIAPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= OnGIAConsumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= OnGIAConsumeFailedEvent;

        base.PrepareForDestroy();
    }

    //GoogleIABManager callbacks
    private void OnGIABillingSupportedEvent()
    {
        isInited = true;
        canMakePayments = true;

        // Second pass of UpdateProductsStoreData, now with isInited set, which queries the
        // inventory.
        UpdateProductsStoreData();
    }
    private void OnGIABillingNotSupportedEvent(string error)
    {
        Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: BillingNotSupportedEvent: " + error);
        isInited = true;
        canMakePayments = false;

        CompleteProductsListReloading(INIT_ERROR);
    }
    private void OnGIAQueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // Replaced wholesale, so purchases missing from the latest answer are forgotten.
        purchased.Clear();
        foreach (var p in purchases)
        {
            purchased.Add(p);
        }

        bool productsInfoReceived = (skus != null);

        if (productsInfoReceived)
        {
            //FilterProducts filters
            List<InAppPurchaseProduct> receivedProductsList = new List<InAppPurchaseProduct>();
            foreach (GoogleSkuInfo item in skus)
            {
                // Linear match of each returned SKU against the configured products. The first
                // match wins, and SKUs with no configured product are skipped.
                for (int I = 0; I < InAppPurchasesManager.ProductsList.Count; I++)
                {
                    if (InAppPurchasesManager.ProductsList[I].StoreProductId == item.productId)
                    {
                        InAppPurchaseProduct product = InAppPurchasesManager.ProductsList[I];
                        // priceAmountMicros is in millionths of the currency unit, e.g. 1990000
                        // becomes 1.99.
                        product.storePrice = item.priceAmountMicros / 1000000f;
                        product.storePriceLabel = item.price;
                        // Holds the same formatted price string as storePriceLabel.
                        product.storeCurrencyString = item.price;
                        product.storeCurrencyCode = item.priceCurrencyCode;
                        product.storeTitle = item.title.Replace("(Pixel Strike)", string.Empty);//It is added in app for product order by google, no need to show in game

                        receivedProductsList.Add(product);
                        break;
                    }
                }
            }

            // Products the store did not return are dropped, and the list follows the order of
            // skus.
            _products = receivedProductsList;
            CompleteProductsListReloading(string.Empty);
        }
        else
        {
            Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: QueryInventorySucceededEvent. Failed to reload products list: no products received");
            CompleteProductsListReloading("UNKNOWN_ERROR");
        }
    }
    private void OnGIAQueryInventoryFailedEvent(string error)
    {
        Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: QueryInventoryFailedEvent: " + error);
        CompleteProductsListReloading(error);
    }
    private void OnGIAPurchaseAwaitingVerificationEvent(string purchaseDataJson, string signature)
    {
        // The purchase JSON and signature go to the game server rather than being accepted
        // locally.
        CommitPurchaseOnServer(purchaseDataJson, signature);
    }

    private void OnGIAPurchaseFailedEvent(string error, int response)//Fires when an error occurs during the purchase flow. The error and response objects contain information about the error that occurred.
    {
        Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: PurchaseFailedEvent: " + error);

        CompleteFailedPurchase(error);
    }
    private void OnGIAConsumeSucceededEvent(GooglePurchase purchase)
    {
        // A consumed purchase is no longer owned, so a later PurchaseProduct for it starts a new
        // Google purchase flow.
        purchased.RemoveAll(purchase_ => purchase.productId == purchase_.productId);

        CompleteSuccessfulPurchase(purchase.productId);
    }
    private void OnGIAConsumeFailedEvent(string error)
    {
        Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: ConsumeFailedEvent: " + error);

        CompleteFailedPurchase(error);
    }


    protected override void UpdateProductsStoreData()
    {
        base.UpdateProductsStoreData();

        if (isInited)
        {
            if (canMakePayments)
            {
                string[] productIds = ProductsList.Select(product => product.StoreProductId).ToArray();
                GoogleIAB.queryInventory(productIds);
            }
            else
            {
                Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: Query inventory failed: canMakePayments is FALSE");
                CompleteProductsListReloading(INIT_ERROR);
            }
        }
        else
        {
            // Outside Android the not-supported handler runs directly, so reloading completes with
            // INIT_ERROR without waiting for a callback.
            if (Application.platform == RuntimePlatform.Android)
            {
                GoogleIAB.init(GameConstants.androidInAppKey);
            }
            else
            {
                OnGIABillingNotSupportedEvent("Non android platform");
            }
        }
    }

    protected override void PurchaseProduct(string productId)
    {
        base.PurchaseProduct(productId);

        var product = InAppPurchasesManager.GetProduct(productId);
        if (product != null)
        {
            // An owned product that was not consumed, e.g. after a failed server commit, is
            // committed again instead of being bought again.
            var previouslyPurchasedProduct = purchased.FirstOrDefault(purchase_ => purchase_.productId == productId);
            if (previouslyPurchasedProduct != null)
            {
                CommitPurchaseOnServer(previouslyPurchasedProduct.originalJson, previouslyPurchasedProduct.signature);
            }
            else
            {
                GoogleIAB.purchaseProduct(productId);
            }
        }
        else
        {
            Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: PurchaseProduct failed: can not find InAppPurchaseProduct with productId: " + productId);

            CompleteFailedPurchase("UNKNOWN_ERROR");
        }
    }


    protected override void RestoreCompletedTransactions()
    {
        if (canMakePayments)
        {
            base.RestoreCompletedTransactions();

            UILoadingIndicatorFactory.HideInAppIndicator();

            // Each owned purchase's product id is passed to PerformPurchaseProduct, one call per
            // entry.
            foreach (var pastPurchase in purchased)
            {
                PerformPurchaseProduct(pastPurchase.productId);
            }
        }
        else
        {
            Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: RestoreCompletedTransactions failed: canMakePayments is FALSE");
            CompleteFailedRestoreTransactions(INIT_ERROR);
        }
    }





    protected void CommitPurchaseOnServer(string purchaseDataJson, string signature)
    {
        // Parses the Google purchase JSON to recover the product id and purchase token.
        GooglePurchase purchase = new GooglePurchase(purchaseDataJson.dictionaryFromJson());

        var product = InAppPurchasesManager.GetProduct(purchase.productId);

        TELBEVEX.Network.RestAPICore.CommitAndroidInAppPurchase(purchase.productId, purchase.purchaseToken, this, (TELBEVEX.Network.CommitAndroidInAppPurchaseResponse response, TELBEVEX.Network.ErrorResponse errorResponse) =>
        {
            // All four conditions must hold, so a product missing from the configured list counts
            // as a failure even when the server accepts it.
            if (errorResponse == null && response != null && response.success && product != null)
            {
                if (product.isConsumable)
                {
                    // For consumables, completion waits for OnGIAConsumeSucceededEvent.
                    GoogleIAB.consumeProduct(purchase.productId);
                }
                else
                {
                    // Removing before adding keeps at most one entry per product id.
                    purchased.RemoveAll(purchase_ => purchase_.productId == purchase.productId);
                    purchased.Add(purchase);
                    CompleteSuccessfulPurchase(purchase.productId);
                }
            }
            else
            {
                // Uses the server's message when one is present; otherwise, e.g. when success is
                // false with no error object, the failure is UNKNOWN_ERROR.
                string responseError = "UNKNOWN_ERROR";
                if (errorResponse != null)
                {
                    responseError = errorResponse.message;
                }

                Common.LogWraper.LogError("ERROR: AndroidInAppPurchasesManager: CommitPurchaseOnServer failed: " + responseError);

                CompleteFailedPurchase(responseError);
            }
        });
    }
}
