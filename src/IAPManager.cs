/*
 * Sets up Unity IAP with three consumable donation products and handles the store's callbacks as
 * its IStoreListener. Awake starts initialization, and the controller that OnInitialized stores is
 * what AttemptPurchase needs before it can buy anything. The store then calls ProcessPurchase or
 * OnPurchaseFailed, and both clear the in-progress flag. A completed purchase goes to
 * UnlockProduct, which records the donation tier in GlobalManager and refreshes the purchase UI.
 * Restores and deferred purchases use the Apple extension fetched at initialization.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Points at the instance that ran Awake most recently, so other scripts can call it.
    /// </summary>
    public static IAPManager instance;

    /// <summary>
    /// Member names become the store product IDs through ToString, so renaming a member changes the
    /// ID it buys and unlocks.
    /// </summary>
    public enum availableProducts
    {
		donate_low,
		donate_mid,
		donate_high
    }

    /// <summary>
    /// Null until OnInitialized runs, and AttemptPurchase dereferences it.
    /// </summary>
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;

    /// <summary>
    /// Blocks a second InitiatePurchase until the store reports success or failure for the first
    /// one.
    /// </summary>
    private bool m_PurchaseInProgress;

    public void Awake()
    {
        instance = this;

        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);

        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = false; // true to enable testing


        // Configure Google Play Store:
        // Replace below string with your public key from the Google Play Developer Console. 
        // Select - Your application > Sevices & APIs.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        const string donate_low = "donate_low";
        const string donate_mid = "donate_mid";
        const string donate_high = "donate_high";

        // Each product uses the same string as its catalog ID and its Google Play ID, and that
        // string matches an availableProducts member name.
        builder.AddProduct(donate_low, ProductType.Consumable, new IDs {{donate_low, GooglePlay.Name }});
        builder.AddProduct(donate_mid, ProductType.Consumable, new IDs {{donate_mid, GooglePlay.Name }});
        builder.AddProduct(donate_high, ProductType.Consumable, new IDs {{ donate_high, GooglePlay.Name }});

        // Initialization is asynchronous, and the store answers with OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void AttemptPurchase(availableProducts product)
    {
        if (m_PurchaseInProgress == true)
        {
            return;
        }
        m_PurchaseInProgress = true;
        // Looks up the product by the enum name, so availableProducts.donate_mid becomes
        // "donate_mid".
        m_Controller.InitiatePurchase(m_Controller.products.WithID(product.ToString()));
    }

    public void UnlockProduct(string productID)
    {
        Debug.Log("Unlock Product:"+productID);
		// Only the three known IDs pass this check, and any other string just logs an error
		// without unlocking anything.
		if (productID == availableProducts.donate_low.ToString() || productID == availableProducts.donate_mid.ToString() || productID == availableProducts.donate_high.ToString())
        {
			if(productID == availableProducts.donate_low.ToString())
			{
				GlobalManager.IncreaseDonationType(availableProducts.donate_low);
			}
			if(productID == availableProducts.donate_mid.ToString())
			{
				GlobalManager.IncreaseDonationType(availableProducts.donate_mid);
			}
			if(productID == availableProducts.donate_high.ToString())	
			{
				GlobalManager.IncreaseDonationType(availableProducts.donate_high);
			}
            // Every donation tier also unlocks the full game and refreshes the donation buttons
            // and the thank-you display.
            GlobalManager.UnlockFull();
            UIManager.instance._purchase.CheckDisplayDonationButtons();
            UIManager.instance._purchase.DisplayRelevantThankYou();
        }
        else
        {
            Debug.LogError("Incorrect productID supplied when attempting unlock. Shit!");
        }
    }


    public void RestorePurchases()
    {
       
        Debug.Log("RestorePurchases()");
        // OnTransactionsRestored only logs, whatever success flag it receives.
        m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        // The Apple extension is fetched on every platform and kept for RestorePurchases and for
        // deferred-purchase logging.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener((product) =>
        {
            OnDeferred(product);
        });
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        // Cleared before unlocking, so a new purchase can start even if the unlock code throws.
        m_PurchaseInProgress = false;
        UnlockProduct(e.purchasedProduct.definition.id);
        // Complete tells the store that the consumable has been granted, so the transaction is
        // finished and not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        // Clearing the guard here lets the player try the purchase again.
        m_PurchaseInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Failure reasons without a case get only the generic log line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
}
