using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener. Purchase results arrive asynchronously through ProcessPurchase or
/// OnPurchaseFailed and are forwarded to GameManager.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The array index is the id taken by BuyGems and reported to OnProductBought, so reordering
    /// entries changes which pack a caller buys. m_price is overwritten with the store's localized
    /// string once initialization succeeds.
    /// </summary>
    public static PurchaseElement[] s_purchaseElements = new PurchaseElement[]
    {
        new PurchaseElement("telnodex_gems1", 40, "0.99$", false),
        new PurchaseElement("telnodex_gems2", 250, "4.99$", false),
        new PurchaseElement("telnodex_gems3", 600, "9.99$", true),
        new PurchaseElement("telnodex_gems4", 1600, "19.99$", false)
    };

    public static string NO_ADS = "telnodex_noads";

    /// <summary>
    /// Static, so a later instance sees the controller set by an earlier one, and Start skips
    /// initializing again.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    void Start()
    {
        Debug.Log("Start IAP");
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < s_purchaseElements.Length; ++i)
        {
            // Gem packs are consumable so they can be bought repeatedly. NO_ADS is non-consumable
            // so the store keeps its ownership and can restore it.
            builder.AddProduct(s_purchaseElements[i].m_PRODUCT_ID, ProductType.Consumable);
        }

        builder.AddProduct(NO_ADS, ProductType.NonConsumable);

        // Asynchronous; the result comes back on OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// id must be an index into s_purchaseElements (0 to 3 here), otherwise the array access
    /// throws.
    /// </summary>
    public void BuyGems(int id)
    {
        BuyProductID(s_purchaseElements[id].m_PRODUCT_ID);
    }

    public void BuyNoAds()
    {
        BuyProductID(NO_ADS);
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... Buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                // are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        for (int i = 0; i < s_purchaseElements.Length; ++i)
        {
            // Every id here was registered in InitializePurchasing. This runs before
            // OnInitialized(true), so GameManager already sees store prices.
            s_purchaseElements[i].m_price = controller.products.WithID(s_purchaseElements[i].m_PRODUCT_ID).metadata.localizedPriceString;
        }
        OnInitialized(true);
    }

    /// <summary>
    /// Private overload that reports success or failure of initialization to GameManager.
    /// </summary>
    private void OnInitialized(bool bSuccss)
    {
        GameManager.s_gameManager.OnIAPInitialized(bSuccss);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        OnInitialized(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("OnPurchaseFinished: SUCCESS. Product: '{0}'", args.purchasedProduct.definition.id));
        // NO_ADS is checked first; any other id is matched against the gem packs by product id.
        if (NO_ADS.Equals(args.purchasedProduct.definition.id))
        {
            GameManager.s_gameManager.OnNoAdsBought(true);
        }
        else
        {
            int nFound = -1;
            for (int i = 0; i < s_purchaseElements.Length; ++i)
            {
                if (s_purchaseElements[i].m_PRODUCT_ID.Equals(args.purchasedProduct.definition.id))
                {
                    nFound = i;
                    break;
                }
            }

            // An id that matches no pack grants nothing but still falls through to Complete.
            if (nFound != -1)
            {
                Debug.Log("Call add gems");
                GameManager.s_gameManager.OnProductBought(nFound, s_purchaseElements[nFound].m_Quantity, true);
            }
        }

        // Complete tells Unity IAP the purchase is finished, so the store will not deliver it
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        if (NO_ADS.Equals(product.definition.id))
        {
            GameManager.s_gameManager.OnNoAdsBought(false);
        }
        else
        {
            // -1 for both index and quantity marks a failed gem purchase, since the pack is not
            // looked up here.
            GameManager.s_gameManager.OnProductBought(-1, -1, false);
        }
    }
}
