/*
 * Wraps Unity IAP for one non-consumable product and keeps the game server informed at each step
 * of a purchase. A purchase runs InitPurchase, then the server's startPurchase reply into
 * BuyProductID, then StoreController.InitiatePurchase, and the store answers through
 * ProcessPurchase or OnPurchaseFailed; ProcessPurchase unlocks the content and posts the receipt
 * to verifyReceipt. A restore runs InitRestore, then RestorePurchases, then Apple's
 * RestoreTransactions, and restored products arrive through ProcessPurchase as well. Both flows
 * share the paymentStarted and restoreStarted flags, the pending productId, pay_hash and the
 * caller's callback, so only one flow can run at a time and PurchaseFinished resets that state.
 * InitializePurchasing has to reach OnInitialized before either flow can get to the store.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
 
public class IAPPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// A value needs an entry in iap_ids to be registered with the store or bought; a value without
    /// one is skipped and only logged in dev.
    /// </summary>
    public enum IAP_ID { premium }
    /// <summary>
    /// Backing field for i, created on first access.
    /// </summary>
    private static IAPPurchaser instance;
    /// <summary>
    /// Static, and set only in OnInitialized together with StoreExtensionProvider; IsInitialized
    /// requires both to be non-null.
    /// </summary>
    private static IStoreController StoreController;
    private static IExtensionProvider StoreExtensionProvider;
    /// <summary>
    /// Maps each IAP_ID to its store product id; it stays null until InitializePurchasing runs.
    /// </summary>
    private static Dictionary<IAP_ID, string> iap_ids;
    /// <summary>
    /// Store id for the flow in progress, compared with receipt product IDs in ProcessPurchase;
    /// PurchaseFinished resets it to empty.
    /// </summary>
    private string productId = String.Empty;
    /// <summary>
    /// Token from the server's startPurchase reply, sent back with each status update and receipt
    /// so the server can tie them to this purchase.
    /// </summary>
    private string pay_hash;
    /// <summary>
    /// Caller's completion callback; each place that invokes it clears it straight after, so it
    /// fires at most once per flow.
    /// </summary>
    private Action<bool> callback;
    /// <summary>
    /// paymentStarted and restoreStarted block new flows in InitPurchase and InitRestore until
    /// PurchaseFinished clears them; restoreStarted also switches ProcessPurchase into restore
    /// handling.
    /// </summary>
    private bool paymentStarted;
    private bool restoreStarted;

    /// <summary>
    /// On first access, creates a GameObject named IAP that carries this component and marks it
    /// DontDestroyOnLoad, so the store listener and its state outlive scene changes.
    /// </summary>
    public static IAPPurchaser i {
        get {
            if (instance == null) {
                GameObject go = new GameObject("IAP");
                instance = go.AddComponent<IAPPurchaser>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Start()
    {
    }

    public void FetchPaymentInfo()
    {
    }

    public void FetchPaymentInfoFinish()
    {
    }

    #region  IAP

    /// <summary>
    /// Registers the products and starts Unity IAP initialization, which finishes asynchronously in
    /// OnInitialized or OnInitializeFailed; IsInitialized stays false until OnInitialized runs.
    /// </summary>
    public void InitializePurchasing() 
    {
        if (IsInitialized())
        {
            return;
        }
        iap_ids = new Dictionary<IAP_ID, string>();
        iap_ids.Add(IAP_ID.premium, "eu.dalvelia.booms.premium");
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        var ids = Enum.GetValues(typeof(IAP_ID));
        foreach (IAP_ID id in ids)
        {
            if (iap_ids.ContainsKey(id))
            {
                // Registered as non-consumable, with the same identifier used for both the Apple
                // App Store and Google Play.
                builder.AddProduct(iap_ids[id], ProductType.NonConsumable, new IDs { { iap_ids[id], AppleAppStore.Name }, { iap_ids[id], GooglePlay.Name }, });
            } else if(AppControl.i.env == AppControl.Environment.dev) {

                Debug.Log("iap_ids entry not found (" + id + ")");
            }
        }
        // Passes this component as the IStoreListener that receives the initialization and
        // purchase callbacks.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return StoreController != null && StoreExtensionProvider != null;
    }

    /// <summary>
    /// First step of a purchase: marks the flow as started, resolves the store id and asks the
    /// server to open a purchase, and BuyProductID continues once the server replies. A call made
    /// while a purchase or restore is running returns without touching cb.
    /// </summary>
    public void InitPurchase(IAP_ID iapId, Action<bool> cb = null)
    {
        // don't buy multiple at the same time
        if (paymentStarted || restoreStarted) {
            return;
        }
        // start new purchase
        paymentStarted = true;
        callback = cb;

        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("InitPurchase(" + iapId + ")");
        }
        // PurchaseFinished clears the flag that was just set, so a later call can try again.
        if (!IsInitialized()) {
            PurchaseFinished();
            Popup.i.Show(LocaleModel.i.GetText("iap_unavailable"));

            return;
        }
            
        // PurchaseFinished stops this loader at the end of whichever path the flow takes.
        Loading.i.StartLoading();

        if (iap_ids.ContainsKey(iapId)) {
            productId = iap_ids[iapId];
        } else {
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("BuyProductID iap_ids entry not found (" + iapId + ")");
            }
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("productId", productId);

        // The server reply goes to BuyProductID, which reads success and data.pay_hash from it.
        AppControl.i.SendRequest("index.php?api=payment&f=startPurchase", data, BuyProductID);
    }

    //Comprar um IAP
    private void BuyProductID(JSONNode data)
    {
        // success arrives as text and is parsed with Convert.ToBoolean, which accepts "true" or
        // "false" in any letter case and turns a null string into false.
        if (System.Convert.ToBoolean((string)data["success"])) {
            pay_hash = (string)data["data"]["pay_hash"];
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("BuyProductID (" + pay_hash + ")");
            }
            try {
                if (IsInitialized()) {
                    Product product = StoreController.products.WithID(productId);
                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.hasReceipt) {
                        UnlockInApp(product.definition.storeSpecificId);
                        PurchaseFinished();
                        if (callback != null) {
                            callback(true);
                            callback = null;
                        }
                    } else if (product != null && product.availableToPurchase) {
                        if (AppControl.i.env == AppControl.Environment.dev) {
                            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        }
                        // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                        StoreController.InitiatePurchase(product);
                    } else {
                        if (AppControl.i.env == AppControl.Environment.dev) {
                            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                        }
                        // The product is missing or can't be sold on this store, so the server is
                        // told ProductNotFound.
                        CancelPurchase("ProductNotFound");
                    }
                } else {
                    if (AppControl.i.env == AppControl.Environment.dev) {
                        Debug.Log("BuyProductID FAIL. Not initialized.");
                    }
                    CancelPurchase("NotInitialized");
                }
            } catch (Exception e) {
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
                }
                // Any exception from the product lookup or from InitiatePurchase cancels the
                // purchase with PurchaseException and sends the stack trace to the server.
                CancelPurchase("PurchaseException");

                AppControl.i.SendError("BuyProductID() " + e.StackTrace.ToString());
            }
        } else {
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("BuyProductID StopLoading");
            }
            // The server refused the purchase: local state is reset, then ServerCancelled is
            // reported, which also shows the error popup and passes false to the callback.
            PurchaseFinished();
            CancelPurchase("ServerCancelled");
        }
    }

    /// <summary>
    /// Sends a failure status with the current pay_hash to setPurchaseStatus, shows the buy_error
    /// popup and passes false to the callback straight away; local state is reset only when the
    /// server's reply runs PurchaseFinished.
    /// </summary>
    private void CancelPurchase(string status) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pay_status", status);
        data.Add("pay_hash", pay_hash);
        AppControl.i.SendRequest("index.php?api=payment&f=setPurchaseStatus", data, PurchaseFinished);
        Popup.i.Show(LocaleModel.i.GetText("buy_error"));
        if (callback != null) {
            callback(false);
            callback = null;
        }
    }

    /// <summary>
    /// Ends any flow. The optional JSONNode parameter lets it serve as a SendRequest response
    /// handler as well as a direct call. Clearing both flags and the pending ids is what lets the
    /// next InitPurchase or InitRestore through.
    /// </summary>
    private void PurchaseFinished(JSONNode data = null) {
        
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("PurchaseFinished");
        }
        Loading.i.StopLoading();
        restoreStarted = false;
        paymentStarted = false;
        pay_hash = null;
        productId = String.Empty;
    }

    //Restaurar compras (para recuperar consumiveis em falta ou para assinaturas) NAO RESTAURA CONSUMIVEIS !
    public void InitRestore(Action<bool> cb = null)
    {
        // don't restore multiple at the same time
        if (paymentStarted || restoreStarted) {
            return;
        }
        // start restore
        callback = cb;
        restoreStarted = true;
        // A restore unlocks this id, because while restoreStarted is set ProcessPurchase unlocks
        // productId rather than each receipt's own product.
        productId = "eu.dalvelia.booms.premium";

        // Only the flag needs undoing here, since the loader has not been started yet.
        if (!IsInitialized()) {
            restoreStarted = false;
            Popup.i.Show(LocaleModel.i.GetText("iap_unavailable"));
            return;
        }

        Loading.i.StartLoading();

        RestorePurchases();
    }

    /// <summary>
    /// Only Apple platforms restore through the store, and every other platform ends the flow at
    /// once. On Apple, restored products come back through ProcessPurchase, which finishes the
    /// flow.
    /// </summary>
    private void RestorePurchases()
    {
        if (!IsInitialized()) {
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
            }
            PurchaseFinished();
            return;
        }
            
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("RestorePurchases started ...");
            }

            // Fetch the Apple store-specific subsystem.
            var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                if (AppControl.i.env == AppControl.Environment.dev) {
                    // This callback only logs; the restore state is cleared in ProcessPurchase
                    // when a restored transaction arrives.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }
            });
        } else {
            // On other platforms PurchaseFinished resets the flags and stops the loader started in
            // InitRestore.
            PurchaseFinished();
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }
     
    //
    // --- IStoreListener
    //
     
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        if (AppControl.i.env == AppControl.Environment.dev) {
            // The two references assigned below make IsInitialized true, which both purchase and
            // restore require.
            Debug.Log("IAP OnInitialized: PASS");
        }

        // Overall Purchasing system, configured with products for this application.
        StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        StoreExtensionProvider = extensions;
    }
     
    /// <summary>
    /// Only logs. The store references stay null, so purchase and restore keep showing
    /// iap_unavailable until a later InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("IAP OnInitializeFailed InitializationFailureReason:" + error);
        }
    }

    /// <summary>
    /// Unity IAP calls this for each completed purchase or restored transaction.
    /// CrossPlatformValidator checks the receipt on the device against the GooglePlayTangle and
    /// AppleTangle data and the bundle identifier, and throws IAPSecurityException for a receipt
    /// that fails. Complete is returned whether validation passes or fails with that exception,
    /// which tells Unity IAP the transaction is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs evt)
    {
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("ProcessPurchase");
        }
        // A product has been purchased by this user.

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
        try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(evt.purchasedProduct.receipt);

            foreach (IPurchaseReceipt purchaseReceipt in result)
            {
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("ProductID: " + purchaseReceipt.productID);
                }
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("PurchaseDate: " + purchaseReceipt.purchaseDate);
                }
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("TransactionID: " + purchaseReceipt.transactionID);
                }

                // During a purchase, only the receipt that matches the pending productId unlocks
                // it; during a restore, each receipt unlocks the productId that InitRestore set.
                if(restoreStarted || purchaseReceipt.productID == productId) {
                    UnlockInApp(productId);
                    if(!restoreStarted) {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        // The raw receipt is UTF-8 encoded and then base64 encoded so it travels
                        // as one string value; NetworkWWW then base64-encodes the whole data JSON
                        // again.
                        data.Add("receipt", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(evt.purchasedProduct.receipt)));
                        data.Add("pay_hash", pay_hash);
                        data.Add("productId", evt.purchasedProduct.definition.id);
                        data.Add("TransactionID", purchaseReceipt.transactionID);
                        data.Add("PurchaseDate", purchaseReceipt.purchaseDate);

                        // The server reply runs PurchaseFinished, so the flags stay set until
                        // verifyReceipt answers, while the caller hears true right away.
                        AppControl.i.SendRequest("index.php?api=payment&f=verifyReceipt", data, PurchaseFinished);
                        if (callback != null) {
                            callback(true);
                            callback = null;
                        }
                        // Stops at the first match, so only one verifyReceipt request is sent per
                        // ProcessPurchase call.
                        break;
                    }
                }
            }

            // A restore ends on its first ProcessPurchase call that validates: success popup,
            // state reset, then true to the callback.
            if (restoreStarted)
            {
                Popup.i.Show(LocaleModel.i.GetText("restore_successful"));
                PurchaseFinished();
                if (callback != null) {
                    callback(true);
                    callback = null;
                }
            }
        }
        catch (IAPSecurityException ex)
        {
            // The receipt failed validation, so nothing is unlocked and the popup matches the
            // flow. A purchase sends the receipt with status security_error and resets when the
            // server replies; a restore resets at once.
            if(restoreStarted) {
                Popup.i.Show(LocaleModel.i.GetText("restore_error"));
            } else {
                Popup.i.Show(LocaleModel.i.GetText("buy_error"));
            }
            if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("Invalid receipt, not unlocking content. Msg: " + ex.Message);
            }

            AppControl.i.SendError("ProcessPurchase() " + ex.StackTrace.ToString());

            if(!restoreStarted) {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("receipt", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(evt.purchasedProduct.receipt)));
                data.Add("pay_hash", pay_hash);
                data.Add("productId", evt.purchasedProduct.definition.id);
                data.Add("pay_status", "security_error");

                AppControl.i.SendRequest("index.php?api=payment&f=setPurchaseStatus", data, PurchaseFinished);
            } else {
                PurchaseFinished();
            }
            if (callback != null) {
                callback(false);
                callback = null;
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    private void ProcessPurchaseFinish(JSONNode data)
    {
        
    }

    /// <summary>
    /// Grants the content for a store id, and ids not listed in the switch do nothing. Premium sets
    /// the settings field Premium, which NetworkWWW reads into userinfo.premium, and then saves
    /// player data.
    /// </summary>
    private void UnlockInApp(string productId)
    {
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("unlockInapp " + productId);
        }

        switch(productId) {
            case "eu.dalvelia.booms.premium": {
                SettingsModel.i.SetField("Premium", 1, 1);
                AppControl.i.PlayerDataSave();
                break;
            }
        }
    }
     
    //COMPRA FALHOU POR ALGUM MOTIVO......
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
        // Any failure reported by the store, including the user cancelling, goes to the server as
        // OnPurchaseFailed; CancelPurchase shows the error and passes false to the callback.
        CancelPurchase("OnPurchaseFailed");
    }
    #endregion
}
