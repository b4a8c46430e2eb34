using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using AssemblyCSharp;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

/// <summary>
/// Persistent singleton around Unity IAP. Every configured product is registered as non-consumable,
/// and ownership is recorded in PlayerPrefs under each product's paramInAppPurchase key.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static and set only in OnInitialized. Both must be non-null before prices,
    /// purchases or restores work.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private static PurchaseManager m_Instance = null;

    /// <summary>
    /// Receives the success flag and the store product id of the purchase that finished or failed.
    /// </summary>
    public delegate void onPurchaseCompletedWithId(bool success, string purchaseId);

    public onPurchaseCompletedWithId onPurchaseDone;

    private Entity.InAppPurchase currentPurchase;

	// Use this for initialization
	void Start ()
    {
        Get();
        
    }

    /// <summary>
    /// Requires a PurchaseManager in the loaded scene. If there is none, FindObjectOfType returns
    /// null and the initialization call throws.
    /// </summary>
    public static PurchaseManager Get()
    {
        if (m_Instance == null)
        {
            m_Instance = (PurchaseManager)FindObjectOfType(typeof(PurchaseManager));
            // Initialization is asynchronous. Until OnInitialized runs, prices come back empty and
            // purchases and restores are refused.
            m_Instance.InitializePurchasing();
        }
        return m_Instance;
    }


    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        List<Entity.InAppPurchase> purchases = Global.Get().Body.config.purchases;
        foreach( Entity.InAppPurchase purchase in purchases) {
            // store_identifier serves as both the generic and the store-specific id.
            // Non-consumables are the type the stores restore.
            builder.AddProduct(purchase.store_identifier, ProductType.NonConsumable);
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class as the listener. Do not block waiting for a success or fail callback.
        UnityPurchasing.Initialize(this, builder);
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

         // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns an empty string before initialization or when no configured purchase has this
    /// parameter.
    /// </summary>
    public string GetPriceForProductWithParam(string paramInAppPurchase) {

        string price = string.Empty;
        if( m_StoreController != null ) {
            string id = null;
            List<Entity.InAppPurchase> purchases = Global.Get().Body.config.purchases;
            foreach (Entity.InAppPurchase purchase in purchases)
            {
                // The loop does not stop at a match, so with duplicate parameters the last
                // matching entry wins.
                if (purchase.paramInAppPurchase.Equals(paramInAppPurchase))
                {
                    id = purchase.store_identifier;
                }
            }
            if( id != null ) {
                Product product = m_StoreController.products.WithID(id);
                price = product.metadata.localizedPriceString;
            }

        }

        return price;
    }

    public void BuyProductForParam(string paramInAppPurchase) {
        // Reset so that an unmatched parameter cannot buy the product left over from an earlier
        // call.
        currentPurchase = null;

        //cercare il prodotto in base al parametro
        List<Entity.InAppPurchase> purchases = Global.Get().Body.config.purchases;
        foreach (Entity.InAppPurchase purchase in purchases)
        {
            if (purchase.paramInAppPurchase.Equals(paramInAppPurchase))
            {
                currentPurchase = purchase;
            }
        }


        if( currentPurchase != null ) {
            BuyCurrentProduct();
        } else {
            Debug.Log("No matching with parameters");
        }
    }

    // Buy the current product using its store identifier. Expect a response either 
    // through ProcessPurchase or OnPurchaseFailed asynchronously.
    public void BuyCurrentProduct()
    {
        // If Purchasing has been initialized ...
        if (IsInitialized() && currentPurchase != null)
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(currentPurchase.store_identifier);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase )
            {
                // A result arrives later through ProcessPurchase or OnPurchaseFailed.
                // currentPurchase stays set until then.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");             
                
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized. Or purchase not valid");
        }
    }


    // This is called once Purchasing receives a purchase confirmation.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: " + args.ToString());

        // currentPurchase is null when the purchase was not started in this session, as with
        // restores or purchases finished after a restart. The product is then found by its store
        // id.
        if (currentPurchase == null)
        {
            Debug.Log("Retrieving purchase from identifier: " + args.purchasedProduct.definition.id);
            currentPurchase = getPurchaseFromIdentifier(args.purchasedProduct.definition.id);
        }
        else
        {
            Debug.Log("Current purchase: " + currentPurchase.store_identifier);
        }

         // The ids must match exactly (ordinal). If a different product is pending, this purchase
         // goes to the failure branch and is not unlocked.
         if( currentPurchase != null && String.Equals(args.purchasedProduct.definition.id, currentPurchase.store_identifier, StringComparison.Ordinal ) ) {
            // A correct product has been purchased by this user.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        
            // Read back by isLockedItem. Any value above 0 counts as owned.
            PlayerPrefs.SetInt(currentPurchase.paramInAppPurchase, 1);

            if( onPurchaseDone != null ) {
                onPurchaseDone(true, args.purchasedProduct.definition.id);
            }
            // Cleared so the next callback resolves its product from the store id.
            currentPurchase = null;

        }
        else
        {
            // Or ... an unknown product has been purchased by this user. Fill in additional products here....
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // Listeners get false with the store id, and PlayerPrefs is left unchanged.
            if( onPurchaseDone != null ) {
                onPurchaseDone(false, args.purchasedProduct.definition.id);
            }

            currentPurchase = null;
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // Cleared before notifying, so a listener can start a new purchase from the callback.
        currentPurchase = null;

        if( onPurchaseDone != null ) {
            onPurchaseDone(false, product.definition.id);
        }

    }

    public bool isLockedItem(string paramInAppPurchase)
    {
        // A null parameter means the item is not gated and is treated as unlocked.
        if (paramInAppPurchase == null)
            return false;

        // A missing key reads as 0, so an item never bought stays locked.
        if( PlayerPrefs.GetInt(paramInAppPurchase) > 0 ) {
            return false;
        }

        return true;
    }

    public bool isLockedItem(List<string> paramInAppPurchase)
    {
        // A null or empty list is treated as unlocked. Otherwise owning any one of the listed
        // parameters unlocks the item.
        if (paramInAppPurchase == null || paramInAppPurchase.Count == 0)
            return false;
        
        foreach (string param in paramInAppPurchase)
        {
            if (PlayerPrefs.GetInt(param) > 0)
            {
                return false;
            }
        }

        return true;
    }


    // Ricerco l'acquisto nelle chached dell azione compiuta in caso di edge case 
    private Entity.InAppPurchase getPurchaseFromIdentifier(string purchaseStoreIdentifier)
    {
       
        // Returns the first entry with exactly this store id, or null when none is configured.
        List<Entity.InAppPurchase> purchases = Global.Get().Body.config.purchases;
        foreach (Entity.InAppPurchase purchase in purchases)
        {
            if (string.Equals(purchase.store_identifier, purchaseStoreIdentifier, StringComparison.Ordinal))
                return purchase;
        }

        return null;
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases(bool track = false)
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Restoring needs the Apple extension, which is only available after initialization.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // The restore result is only logged to analytics when the caller asks for it.
                if (track) {
                    AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_SETT_RESTORE_PURCHASES,new Dictionary<string, object>(){{AnalyticsConstants.K_SUCCESSFUL_PARAMETER,result}});
                }
            });
        }
        // Otherwise ...
        else
        {
            // ... report the fact restore is not supported on this platform.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    private void Awake()
    {
        // Keeps the instance, and with it the store listener and onPurchaseDone, alive across
        // scene loads.
        DontDestroyOnLoad(this.transform.gameObject);
    }


}
