/*
 * Sells three consumable coin packs through Unity IAP and credits them to the saved balance. Start
 * builds the product catalog once and passes this object to UnityPurchasing.Initialize, which
 * reports back through OnInitialized or OnInitializeFailed. The store controller and extensions
 * are static, so later instances reuse them. Buy200Coins and its siblings play a click sound and
 * call BuyProductID, which starts an asynchronous purchase whose result arrives in ProcessPurchase
 * or OnPurchaseFailed.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    //Product id variables
    public static string PRODUCT_200_COINS = "coins200";
    public static string PRODUCT_500_COINS = "coins500";
    public static string PRODUCT_1300_COINS = "coins1300";

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Set in Awake, so the most recently awakened IAPManager is the one exposed.
    /// </summary>
    public static IAPManager instance { get; set; }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Skips setup when an earlier instance has already filled the static controller.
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

        builder.AddProduct(PRODUCT_200_COINS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_500_COINS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_1300_COINS, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // OnInitialized fills both values together, so until that callback arrives every purchase
        // or restore request is refused with a log line.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product missing from the catalog or not available to purchase is only logged; no
            // failure callback fires.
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
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring runs only on Apple platforms; on other platforms the request is just logged.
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

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Coins are credited before the label lookup, and the label is found by its full scene
        // path, so the balance is updated even in a scene without that label.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_200_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefsManager.AddMoney(200);
            GameObject tempText = GameObject.Find("Canvas/CoinUI/CoinText");
            if (tempText != null)
            {
                tempText.GetComponent<TextMeshProUGUI>().text = PlayerPrefsManager.GetMoney().ToString();
            }

        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_500_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefsManager.AddMoney(500);
            GameObject tempText = GameObject.Find("Canvas/CoinUI/CoinText");
            if (tempText != null)
            {
                tempText.GetComponent<TextMeshProUGUI>().text = PlayerPrefsManager.GetMoney().ToString();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_1300_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefsManager.AddMoney(1300);
            GameObject tempText = GameObject.Find("Canvas/CoinUI/CoinText");
            if (tempText != null)
            {
                tempText.GetComponent<TextMeshProUGUI>().text = PlayerPrefsManager.GetMoney().ToString();
            }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        
        // Complete is returned for every product, unrecognized ones included, which tells Unity
        // IAP the transaction is finished and will not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void Buy200Coins()
    {
        AudioSource source = gameObject.GetComponent<AudioSource>();
        // The click sound needs an AudioSource on this object and plays unless sound is stored as
        // "off".
        if (source != null && PlayerPrefsManager.GetSound() != "off")
        {
            source.Play();
        }
        BuyProductID(PRODUCT_200_COINS);
    }

    public void Buy500Coins()
    {
        AudioSource source = gameObject.GetComponent<AudioSource>();
        if (source != null && PlayerPrefsManager.GetSound() != "off")
        {
            source.Play();
        }
        BuyProductID(PRODUCT_500_COINS);
    }

    public void Buy1300Coins()
    {
        AudioSource source = gameObject.GetComponent<AudioSource>();
        if (source != null && PlayerPrefsManager.GetSound() != "off")
        {
            source.Play();
        }
        BuyProductID(PRODUCT_1300_COINS);
    }
}
