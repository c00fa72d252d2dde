/*
 * Wraps Unity IAP for the game. Awake registers every id in C_PRODUCTS as consumable and every id
 * in NC_PRODUCTS as non-consumable, then starts the asynchronous initialization; its OnInitialized
 * callback stores the static store controller. Buy calls record the product index and start a
 * purchase. Unity IAP then calls ProcessPurchase, which matches the bought id against that index
 * and raises a static success event for subscribers such as KnifePackConteiner and
 * BuyVipController to apply the content. Start restores owned non-consumables from their receipts,
 * mapping NC_PRODUCTS positions 0 to 4 to three knife packs, ad removal and VIP.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener          // We subscribe to the IStoreListener interface
{
    [SerializeField] KnifePackConteiner firstPack;
    [SerializeField] KnifePackConteiner secondPack;
    [SerializeField] KnifePackConteiner thridPack;
    [SerializeField] GameSettingsController settingsController;

    /// <summary>
    /// Static, so every PurchaseManager and the static CheckBuyState share the controller set in
    /// OnInitialized. It is null until then.
    /// </summary>
    private static IStoreController m_StoreController;          // The module controlling Products and the interface that handles events
    private static IExtensionProvider m_StoreExtensionProvider; // The Extension interface 

    /// <summary>
    /// One slot shared by consumables and non-consumables, read back in ProcessPurchase and the
    /// success logs. It only reflects the most recent buy call.
    /// </summary>
    private int currentProductIndex;                            //Index used for the current product in the business class

    // Product Identifiers
    // Non-Consumables
    [Tooltip("Не многоразовые товары. Больше подходит для отключения рекламы и т.п.")]
    public string[] NC_PRODUCTS;
    // Consumables
    [Tooltip("Многоразовые товары. Больше подходит для покупки игровой валюты и т.п.")]
    public string[] C_PRODUCTS;





    // Declaration of Events to Outer World
    public delegate void OnSuccessConsumable(PurchaseEventArgs args);
    public delegate void OnSuccessNonConsumable(PurchaseEventArgs args);
    public delegate void OnFailedPurchase(Product product, PurchaseFailureReason failureReason);

    // Events & Actions
    public static event OnSuccessConsumable OnPurchaseConsumable;
    /// <summary>
    /// Static events, so subscribers need no reference to this component. Success events are raised
    /// from ProcessPurchase through OnSuccessC and OnSuccessNC.
    /// </summary>
    public static event OnSuccessNonConsumable OnPurchaseNonConsumable;
    public static event OnFailedPurchase PurchaseFailed;

    private void Awake()
    {
        InitializePurchasing();
    }

    private void Start()
    {
        // Runs after Awake but depends on OnInitialized having already stored m_StoreController,
        // because initialization is asynchronous.
        CheckProduct();
    }

    /// <summary>
    /// Requires that OnInitialized has run. Returns true only when the store reports a receipt for
    /// the id.
    /// </summary>
    public static bool CheckBuyState(string id)
    {
        Product product = m_StoreController.products.WithID(id);

        if (product.hasReceipt)
        {
            return true;
        }

        return false;
    }

    private void CheckProduct()
    {
        for (int i = 0; i < NC_PRODUCTS.Length; i++)
        {
            RestorePurchase(NC_PRODUCTS[i]);                    // Checking all of your purchases for their presence
        }
    }




    public void RestorePurchase(string id)
    {
        Product product = m_StoreController.products.WithID(id);

        if (product.hasReceipt)
        {
            // Any id with a receipt reads NC_PRODUCTS[0] to [4], so the array must have at least
            // five entries. The order of ids there decides which content each one restores.
            if (id == NC_PRODUCTS[0])                            // If this condition is met, we will check that we have already purchased the first knife store 
            {
                firstPack.ContentForBuy();
            }
            if (id == NC_PRODUCTS[1])                            // If this condition is met, we will check that we have already purchased the second knife store
            {
                secondPack.ContentForBuy();
            }
            if (id == NC_PRODUCTS[2])                            // If this condition is met, we will check that we have already purchased the third knife store 
            {
                thridPack.ContentForBuy();
            }
            if (id == NC_PRODUCTS[3])
            {
                settingsController.SetAdsNon();                  // If this condition is met, we will check the advertisement
            }

            if (id == NC_PRODUCTS[4])
            {
                settingsController.SetVip();                     // If this condition is met, we will check the Vip status
            }

        }
    }

    //-------------------------------------- Configuration Product Type ---------------------------------

    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());      // Create a Package object with the ConfigurationBuilder class

        // Consumables integration into BuilderPackage
        foreach (string product in C_PRODUCTS)
        {
            builder.AddProduct(product, ProductType.Consumable);
        }

        // Non-Consumables integration into BuilderPackage
        foreach (string product in NC_PRODUCTS)
        {
            builder.AddProduct(product, ProductType.NonConsumable);
        }

        // Initialization finishes later through OnInitialized or OnInitializeFailed on this
        // listener.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both must be set, and OnInitialized sets them together.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //-------------------------------------------------PRODUCT PURCHASE METHODS--------------------------

    public void BuyConsumable(int index)
    {
        // Worked: BuyNonConsumable(2) stores 2 and buys NC_PRODUCTS[2]. When the store reports
        // that id, ProcessPurchase finds it at NC_PRODUCTS[2] and raises OnPurchaseNonConsumable.
        currentProductIndex = index;
        BuyProductID(C_PRODUCTS[index]);
    }

    public void BuyNonConsumable(int index)
    {
        currentProductIndex = index;
        BuyProductID(NC_PRODUCTS[index]);
    }

    /// <summary>
    /// Before initialization this does nothing and raises no failure event.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // Если менеджер был инициализирован
        if (IsInitialized())
        {
            // Обьект класса Product.
            Product product = m_StoreController.products.WithID(productId);

            // Если обьект в наличии и его можно купить
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                //Вызываем событие если поиск не удался
                OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
        }
    }

    //-------------------------------------------------ПЕРЕОПРЕДЕЛЯЕМЫЕ ФУНКЦИИ-----------------------------

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    //-------------------------EVENTS---------------------------

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //Сравниваем id и если товар найден, вызываем событие успешной покупки
        if (C_PRODUCTS.Length > 0 && string.Equals(args.purchasedProduct.definition.id, C_PRODUCTS[currentProductIndex], StringComparison.Ordinal))
        {
            // The consumable array is checked first with the same index. That index must therefore
            // also be in range of C_PRODUCTS whenever that array is non-empty.
            OnSuccessC(args);
        }
        else if (NC_PRODUCTS.Length > 0 && string.Equals(args.purchasedProduct.definition.id, NC_PRODUCTS[currentProductIndex], StringComparison.Ordinal))
        {
            OnSuccessNC(args);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells Unity IAP the purchase is finished. It is returned for every product,
        // matched or not, so nothing stays pending.
        return PurchaseProcessingResult.Complete;
    }



    protected virtual void OnSuccessC(PurchaseEventArgs args)
    {
        if (OnPurchaseConsumable != null)
            OnPurchaseConsumable(args);         // Triggers an event for successful purchase of a multi-use item

        Debug.Log(C_PRODUCTS[currentProductIndex] + " Buyed!");
    }

    protected virtual void OnSuccessNC(PurchaseEventArgs args)
    {
        // Checked for null because the event has no handlers until a subscriber attaches.
        if (OnPurchaseNonConsumable != null)
            OnPurchaseNonConsumable(args);      // Triggers an event for successful purchase of a non-recurring product

        Debug.Log(NC_PRODUCTS[currentProductIndex] + " Buyed!");
    }

    protected virtual void OnFailedP(Product product, PurchaseFailureReason failureReason)
    {
        if (PurchaseFailed != null)
            PurchaseFailed(product, failureReason);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// IStoreListener callback, also called directly by BuyProductID when the product is missing or
    /// unavailable.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)          // Called when an attempt to purchase fails
    {
        OnFailedP(product, failureReason);
    }
}
