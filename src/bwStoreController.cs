/*
 * Wraps Unity Purchasing as a lazily created singleton that persists across scenes, sells
 * consumable products and reports back through two callbacks. Start configures and initializes the
 * store once. The listener callbacks keep the controller and extension provider in static fields
 * and raise onInitialized. BuyProductID starts a purchase whose outcome arrives through
 * ProcessPurchase or OnPurchaseFailed, both of which raise onPurchaseResult. Price queries read
 * store metadata only after initialization has succeeded.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class bwStoreController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only by the Instance getter.
    /// </summary>
    private static bwStoreController instance;
    /// <summary>
    /// The arguments are success, product and the product's value from productValue; failures pass
    /// test_purchase_1 and 0.
    /// </summary>
    public System.Action<bool, ProductIDs, int> onPurchaseResult;
    public System.Action<bool> onInitialized;
    /// <summary>
    /// These are static, so every instance shares them; IsInitialized requires both to be set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Amounts reported on a completed purchase. The keys also drive id matching in
    /// ProcessPurchase, so a product missing here is reported as test_purchase_1 worth 0.
    /// </summary>
    public readonly Dictionary<ProductIDs, int> productValue = new Dictionary<ProductIDs, int>()
    {
        {ProductIDs.test_purchase_1, 0},
        {ProductIDs.product_1, 5000},
        {ProductIDs.product_2, 24000},
        {ProductIDs.product_3, 49000},
        {ProductIDs.product_4, 202000},
        {ProductIDs.product_5, 534000},

        {ProductIDs.product_sale_1, 40000},
        {ProductIDs.product_sale_2, 14400},
        {ProductIDs.product_sale_3, 63000},
        {ProductIDs.product_sale_4, 126000},
    };

    public static bwStoreController Instance
    {
        get
        {
            // First access creates a StoreController object that is kept across scene loads; its
            // Start then begins initialization.
            if (instance == null)
            {
                instance = new GameObject("StoreController").AddComponent<bwStoreController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized()) return;

        // Product ids are the enum names through ToString, so they must match the ids configured
        // in the store.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(ProductIDs.test_purchase_1.ToString(), ProductType.Consumable);

        builder.AddProduct(ProductIDs.product_1.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_2.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_3.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_4.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_5.ToString(), ProductType.Consumable);

        builder.AddProduct(ProductIDs.product_sale_1.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_2.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_3.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_4.ToString(), ProductType.Consumable);
        // Initialization is asynchronous; the outcome comes back through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyProductID(ProductIDs productId)
    {
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId.ToString());

            // When the store is initialized but the product is unknown or unavailable, only a log
            // line is written and onPurchaseResult is not raised.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (onPurchaseResult != null)
                onPurchaseResult(false, ProductIDs.test_purchase_1, 0);
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // A restore is only attempted on iOS and macOS players, through the Apple extension;
        // restored transactions are delivered to ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (onInitialized != null)
            onInitialized(true);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        // The controller fields stay null, so IsInitialized remains false and later purchases
        // report failure.
        if (onInitialized != null)
            onInitialized(false);
    }

    /// <summary>
    /// Finds the enum whose name equals the purchased id; for example, product_3 reports 49000.
    /// Returning Complete marks the purchase as finished, so this callback is the only place to
    /// grant it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ProductIDs productId = ProductIDs.test_purchase_1;

        foreach (ProductIDs item in productValue.Keys)
        {
            if (string.Equals(args.purchasedProduct.definition.id, item.ToString()))
            {
                productId = item;
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                break;
            }
        }

        if (onPurchaseResult != null)
            onPurchaseResult (true, productId, productValue[productId]);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id, but the callback gets test_purchase_1, so listeners cannot
        // tell which product failed.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (onPurchaseResult != null)
            onPurchaseResult(false, ProductIDs.test_purchase_1, 0);
    }

    /// <summary>
    /// Returns the localized price, or -1 when the store is not initialized or the id is unknown.
    /// </summary>
    public decimal GetProductPrice(ProductIDs productId)
    {
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId.ToString());

            if (product != null)
                return product.metadata.localizedPrice;
        }

        return new decimal(-1);
    }

    /// <summary>
    /// Returns an empty string in the same cases where GetProductPrice returns -1.
    /// </summary>
    public string GetProductPriceString (ProductIDs productId)
    {
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId.ToString());

            if (product != null)
                return product.metadata.localizedPriceString;
        }

        return string.Empty;
    }


    /// <summary>
    /// Returns the ISO currency code from store metadata, or an empty string when the store is not
    /// initialized or the id is unknown.
    /// </summary>
    public string GetProductCurrency(ProductIDs productId)
    {
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId.ToString());

            if (product != null)
                return product.metadata.isoCurrencyCode;
        }

        return string.Empty;
    }
}
