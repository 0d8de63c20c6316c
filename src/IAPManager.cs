/*
 * Sells and restores store products through Unity IAP, starting the store lazily on the first buy
 * or restore request. Until OnInitialized arrives, the requested product id and the restore flag
 * wait in fields and are replayed there. ProcessPurchase validates each receipt and grants the
 * product through onPurchase unless a one-time product is already recorded. It then tells the
 * store whether the transaction is complete. A grant goes through the product's UI controller, or
 * straight to the product's effects during a restore, and is recorded in StateHolder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener {
    private IStoreController controller;
    private IExtensionProvider extensions;

    private bool initialized = false;
    private string requestedProductId;
    private bool restoreRequested;

    /// <summary>
    /// Reloaded from defaults on every initIAP call; maps store ids to products.
    /// </summary>
    private ImprovementList productList;

    public CoinsCounterController coins;
    /// <summary>
    /// Keyed by store id; outside a restore, onPurchase needs an entry for every granted product.
    /// </summary>
    public Dictionary<string, IAPProductController> products;

    public PopupScreensController popupController;

    public void onBuyImprovement(IAPProductController product)
    {
        if (!Utils.checkForInternetConnection())
        {
            // Store 0 passes the improvements store to the no-internet popup; any other value
            // passes the shovel store.
            popupController.displayNoInternet(product.improvement.store == 0 ? popupController.improvementsStore : popupController.shovelStore);
            return;
        }
        restoreRequested = false;
        doPurchase(product.improvement.iapId);
    }

    /// <summary>
    /// Returns true only when the store was already started, so the caller may act at once.
    /// Otherwise it starts initialisation and returns false, leaving the request to OnInitialized.
    /// initialized is set as soon as initialisation is requested, before the callback.
    /// </summary>
    private bool initIAP()
    {
        Debug.Log("START IAPManager init");
        productList = ImprovementList.loadDefault();
        if (initialized)
        {
            Debug.Log("Already initialized");
            return true;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        bool canMakePayments = builder.Configure<IAppleConfiguration>().canMakePayments;
        Debug.Log("PAYMENTS ENABLED: "+canMakePayments);
        foreach (var curProduct in productList.items)
        {
            // One-time products are registered as non-consumable, all others as consumable.
            builder.AddProduct(curProduct.iapId, curProduct.oneTime ? ProductType.NonConsumable : ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
        Debug.Log("IAPManager init OK");
        initialized = true;
        return false;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        Debug.Log("OnInitialized");
        if (requestedProductId != null)
        {
            initiatePurchase(requestedProductId);
        }
        if (restoreRequested)
        {
            onRestoreClick();
        }

        // Requests a receipt refresh through the Apple extension and ignores both outcomes.
        extensions.GetExtension<IAppleExtensions>().RefreshAppReceipt(
            receipt => {
                return;
            }, () =>
            {
                return;
            });
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed");
        Debug.Log(error.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Process purchase");
        Debug.Log(e);

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }

            string productId = e.purchasedProduct.definition.id;
            bool purchased = StateHolder.isProductPurchased(productId);
            bool purchaseSuccess = purchased;

            Improvement product = productList.getByIAPId(productId);
            // Grants when the product is known and either not yet recorded or consumable, so an
            // already recorded one-time product is only acknowledged; an unknown id that was never
            // recorded returns Pending.
            bool needsPurchase = product != null && (!purchased || !product.oneTime);
            if (needsPurchase)
            {
                purchaseSuccess = onPurchase(productId);
            }

            if (!purchaseSuccess)
            {
                Debug.Log("Purchase is NOT processed");
                // Pending leaves the transaction open with the store.
                return PurchaseProcessingResult.Pending;
            }
            requestedProductId = null;
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
        }
        // Reached after a grant or after a receipt that failed validation, which grants nothing.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("OnPurchaseFailed");
        Debug.Log(p.ToString());
    }

    public void doPurchase(string productId)
    {
        requestedProductId = productId;
        Debug.Log("doPurchase: " + requestedProductId);
        bool alreadyInitialized = initIAP();
        if (alreadyInitialized)
        {
            initiatePurchase(productId);
        }
    }

    private void initiatePurchase(string productId)
    {
        Debug.Log("Initiate purchase...");
        controller.InitiatePurchase(productId);
    }

    public bool onPurchase(string productId)
    {
        Improvement product = productList.getByIAPId(productId);
        return onPurchase(product);
    }

    public bool onPurchase(Improvement product)
    {
        // Always returns true. Outside a restore the product's controller applies the effects and
        // updates its button; during a restore the effects are applied directly.
        if (!restoreRequested)
        {
            products[product.iapId].onPurchased();
        }
        else
        {
            product.applyEffects();
        }
        StateHolder.setProductPurchased(product.iapId, true);
        coins.updateCoins();

        return true;
    }

    public void onRestoreClick()
    {
        if (!Utils.checkForInternetConnection())
        {
            popupController.displayNoInternet(null);
            return;
        }
        // If the store is not started yet, this call only starts it; OnInitialized calls here
        // again with restoreRequested still set, and that second call shows the alert and records
        // the restore.
        this.restoreRequested = true;
        bool alreadyInitialized = initIAP();
        if (alreadyInitialized)
        {
            Alert.alert(LanguageManager.getLocalizedStringByKey("purchases.restoration.alert.caption"), LanguageManager.getLocalizedStringByKey("purchases.restoration.alert.requested"));
            StateHolder.setPurchasesRestored(true);
        }
    }
}
