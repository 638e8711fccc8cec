/*
 * A buy button for one product with separate iTunes and Google ids. The owning Shop turns it on
 * through IsReadyToBeBuyed. A tap then subscribes this item's handlers to the static Android
 * billing events, locks the shop and starts the Google purchase, and a matching success, or any
 * failure or cancel, removes those handlers again.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour 
{
    public enum ShopItemStore
    {
        ITUNES,
        GOOGLE,
    }

    public SpriteButton buyButton;
    public string premiumProductId;
    public string premiumAndroidProductId;
    public int quantity;

    StoreKitManager storeKit;
    bool canBePurchased;
    Shop shop;

    void Awake()
    {
        storeKit = FindObjectOfType(typeof(StoreKitManager)) as StoreKitManager;
        if (storeKit == null)
        {
            Debug.LogWarning("StoreKitManager.cs must be in the scene so PurchaseGame Button can works");
        }
    }
    #region MonoBehaviour Methods
    void OnEnable()
    {
        // Starts disabled so nothing can be bought before the shop reports the store ready.
        buyButton.Enable = false;
        buyButton.onTouchUp += Buy;
    }
    void OnDisable()
    {
        buyButton.onTouchUp -= Buy;
        Unsuscribe();
        // Clearing the flag means a re-enabled item waits for the shop again.
        canBePurchased = false;
    }
    #endregion

    public string GetProductId(ShopItemStore _store)
    {
        if (_store == ShopItemStore.ITUNES)
        {
            return premiumProductId;
        }
        else if (_store == ShopItemStore.GOOGLE)
        {
            return premiumAndroidProductId;
        }
        else
        {
            Debug.LogError("Store not supported: " + _store);
            // Reached only for store values without a branch above; the caller gets null.
            return null;
        }
    }

    public void IsReadyToBeBuyed(StoreKitProduct _productInfo, bool _enable, Shop _shop)
    {
        buyButton.Enable = _enable;
        canBePurchased = _enable;
        shop = _shop;
    }

    #region Input Callback
    void Buy(InputManager.TouchCollision _collisionInfo)
    {
        if (canBePurchased)
        {
            // Subscribed only while a purchase is pending. PurchaseInProgress clears
            // canBePurchased on the items in the shop's list, so a second tap cannot subscribe
            // twice.
            IABAndroidManager.purchaseSucceededEvent += PurchaseSuccessAndroid;
            IABAndroidManager.purchaseFailedEvent += PurchaseFailedAndroid;
            IABAndroidManager.purchaseCancelledEvent += PurchaseCancelledAndroid;
            shop.PurchaseInProgress();
            IABAndroid.purchaseProduct(GetProductId(ShopItemStore.GOOGLE));
        }
    }
    #endregion
    #region PurchaseCallback

    void PurchaseSuccess(StoreKitTransaction _transaction)
    {
        if (_transaction.productIdentifier == GetProductId(ShopItemStore.ITUNES))
        {
            Debug.Log("[SHOP] PURCHAAAAAAAAAAAAAAAAAAAAAAAAAAAAASED");
            Unsuscribe();
        }
    }
    void PurchaseSuccessAndroid(string _productId, string _payload)
    {
        // Every pending item hears every success, so the id check keeps other items subscribed;
        // the failure and cancel handlers unsubscribe without checking the id.
        if (_productId == GetProductId(ShopItemStore.GOOGLE))
        {
            Debug.Log("[SHOP] PURCHAAAAAAAAAAAAAAAAAAAAAAAAAAAAASED");
            Unsuscribe();
        }
    }

    void PurchaseFailed(string _error)
    {
        Unsuscribe();
        Debug.LogError("[SHOP] Purchase failed : " + GetProductId(ShopItemStore.ITUNES) + " " + _error);
    }
    void PurchaseFailedAndroid(string _productId, string _payload)
    {
        Unsuscribe();
        Debug.LogError("[SHOP] Purchase failed : " + GetProductId(ShopItemStore.GOOGLE) + " ");
    }

    void PurchaseCancelled(string _error)
    {
        Unsuscribe();
        Debug.LogError("[SHOP] Purchase cancelled : " + GetProductId(ShopItemStore.ITUNES) + " " + _error);
    }
    void PurchaseCancelledAndroid(string _productId, string _payload)
    {
        Unsuscribe();
        Debug.LogError("[SHOP] Purchase cancelled : " + GetProductId(ShopItemStore.GOOGLE) + " ");
    }

    void Unsuscribe()
    {
        // Removing a handler that is not subscribed has no effect, so OnDisable can call this
        // whether or not a purchase is pending.
        IABAndroidManager.purchaseSucceededEvent -= PurchaseSuccessAndroid;
        IABAndroidManager.purchaseFailedEvent -=PurchaseFailedAndroid;
        IABAndroidManager.purchaseCancelledEvent -= PurchaseCancelledAndroid;
    }
    #endregion

}
