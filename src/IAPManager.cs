using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases through Unity IAP. It sits on the object tagged "Store Window Assets" and is
/// reached through Instance; the store controller is static, so prices stay readable in every
/// scene. A completed purchase is granted through EncryptedPlayerPrefs, which tells the screens:
/// coin packs add their coins, nomoreads_id sets NoMoreAds, charN_id sets charN, and the promo and
/// hero packs count one more under their own id. The promo pack also adds coins; no amount is
/// named for it, so it gives what the smallest pack gives.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Instance;
    public static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>Set by the screens when a purchase they started is reported.</summary>
    public bool bought;

    private static readonly string[] consumables = { "coins_450_id", "coins_800_id", "coins_1500_id", "promo_pack_id", "herox3_pack_id" };
    private static readonly string[] nonConsumables = { "nomoreads_id", "char2_id", "char3_id", "char4_id", "char5_id", "char6_id", "char7_id" };

    void Awake()
    {
        Instance = this;
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in consumables)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in nonConsumables)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(string productId)
    {
        BuyProductID(productId);
    }

    public void BuyNonConsumable(string productId)
    {
        BuyProductID(productId);
    }

    void BuyProductID(string productId)
    {
        if (m_StoreController == null)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }
        Product product = m_StoreController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        switch (id)
        {
            case "coins_450_id":
                AddCoins(450);
                break;
            case "coins_800_id":
                AddCoins(800);
                break;
            case "coins_1500_id":
                AddCoins(1500);
                break;
            case "promo_pack_id":
                EncryptedPlayerPrefs.SetInt(id, EncryptedPlayerPrefs.GetInt(id) + 1);
                AddCoins(450);
                break;
            case "herox3_pack_id":
                EncryptedPlayerPrefs.SetInt(id, EncryptedPlayerPrefs.GetInt(id) + 1);
                break;
            case "nomoreads_id":
                EncryptedPlayerPrefs.SetInt("NoMoreAds", 1);
                break;
            default:
                // char2_id to char7_id own the character: "char3_id" sets "char3".
                EncryptedPlayerPrefs.SetInt(id.Substring(0, id.Length - "_id".Length), 1);
                break;
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason));
    }

    void AddCoins(int coins)
    {
        EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") + coins);
    }
}
