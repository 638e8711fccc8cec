/*
 * Base for in-app purchase screens using Android billing. Open shows the popup and calls
 * IABAndroid.init with the configured public key, and the billing-supported callback enables the
 * ShopItems. Each item's purchase calls PurchaseInProgress to lock the UI. Store callbacks
 * re-enable the items and hide the loading indicator, and a successful purchase goes to the
 * subclass's PurchaseSuccessful tagged with its store. Event subscriptions are tied to OnEnable
 * and OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Shop : MonoBehaviour
{
    public SpriteButton openShopButton;
    public SpriteButton restorePurchases;
    public SpriteButton close;
    public GameObject shopPopUp;
    public ShopItem[] buyableElements;
    public GameObject buyingLoading;
    public string androiPortalPublicdKey;
    StoreKitManager storeKit;
     
    List<StoreKitProduct> productList;

    void Awake()
    {
        storeKit = FindObjectOfType(typeof(StoreKitManager)) as StoreKitManager;
        if (storeKit == null)
        {
            Debug.LogWarning("StoreKitManager.cs must be in the scene so PurchaseGame Button can works");
        }
    }

    void Update()
    {
        // Pressing Space enables every item without any store response, so the buy buttons become
        // tappable.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            EnableProducts( true);
        }
    }

    #region MonoBehaviour Methods
    void OnEnable()
    {
        if (openShopButton != null)
        {
            openShopButton.onTouchUp += HandleOpenShopButtononTouchUp;
        }
        restorePurchases.onTouchUp += HandleRestorePurchasesonTouchUp;
        close.onTouchUp += Close;
        // The IABAndroidManager events are static, so each += here needs the matching -= in
        // OnDisable or the disabled shop keeps receiving callbacks.
        IABAndroidManager.billingSupportedEvent += ProductListReceivedAndroid;
        IABAndroidManager.purchaseSucceededEvent += PurchaseSuccessfulAndroid;
        IABAndroidManager.purchaseCancelledEvent += PurchaseEndAndroid;
        IABAndroidManager.purchaseFailedEvent += PurchaseEndAndroid;
        // purchaseSucceededEvent gets two handlers: one forwards the purchase to the subclass, and
        // this one unlocks the UI.
        IABAndroidManager.purchaseSucceededEvent += PurchaseEndOkAndroid;
        IABAndroidManager.transactionsRestoredEvent += RestoreEndOK;
        IABAndroidManager.transactionRestoreFailedEvent += RestoreEnd;
        buyingLoading.SetActive(false);
        // Restore stays disabled until EnableProducts turns it on after billing is reported as
        // supported.
        restorePurchases.Enable = false;
    }

    void OnDisable()
    {
        if (openShopButton != null)
        {
            openShopButton.onTouchUp -= HandleOpenShopButtononTouchUp;
        }
        restorePurchases.onTouchUp -= HandleRestorePurchasesonTouchUp;
        close.onTouchUp -= Close;
        IABAndroidManager.billingSupportedEvent -= ProductListReceivedAndroid;
        IABAndroidManager.purchaseSucceededEvent -= PurchaseSuccessfulAndroid;
        IABAndroidManager.purchaseCancelledEvent -= PurchaseEndAndroid;
        IABAndroidManager.purchaseFailedEvent -= PurchaseEndAndroid;
        IABAndroidManager.purchaseSucceededEvent -= PurchaseEndOkAndroid;
        IABAndroidManager.transactionsRestoredEvent -= RestoreEndOK;
        IABAndroidManager.transactionRestoreFailedEvent -= RestoreEnd;
    }
    #endregion

    public abstract void PurchaseSuccessful(string _productId, ShopItem.ShopItemStore _store);

    public void PurchaseInProgress()
    {
        // Called by ShopItem.Buy. Disabling all items also clears their canBePurchased flag, so
        // further taps are ignored until a callback re-enables them.
        buyingLoading.SetActive(true);
        EnableProducts(false);
    }

    #region Input Callback

    void HandleRestorePurchasesonTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        IABAndroid.restoreTransactions ();  
        buyingLoading.SetActive(true);
    }
    void HandleOpenShopButtononTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        BravoFlurry.LogEvent("OpenShop",false);
        // Skipping when the popup is already open avoids calling IABAndroid.init again on repeated
        // taps.
        if (!shopPopUp.activeSelf)
        {
            Open();
        }
    }

    void Close(InputManager.TouchCollision _collisionInfo)
    {
        shopPopUp.SetActive(false);
    }
    #endregion

    public void Open()
    {
        shopPopUp.SetActive(true);
        buyingLoading.SetActive(true);
        // The loading indicator stays up until billingSupportedEvent reaches
        // ProductListReceivedAndroid.
        IABAndroid.init(androiPortalPublicdKey);
        if (Application.isEditor)
        {
            // In the editor the items are enabled at once instead of waiting for that event.
            EnableProducts(true);
        }
    }

    void EnableProducts(bool _enable)
    {
        restorePurchases.Enable =  _enable;
        foreach (ShopItem item in buyableElements)
        {
            // Passing this shop lets each item call PurchaseInProgress when bought.
            item.IsReadyToBeBuyed(null, _enable, this);
        }
    }

    #region Products List
    void ProductListReceived(List<StoreKitProduct> _productList)
    {
        buyingLoading.SetActive(false);
        // Only the first list received is kept; later calls still re-enable the items.
        if (productList == null)
        {
            productList = _productList;
        }
        EnableProducts(true);
    }

    void ProductListReceivedAndroid(bool isSupported)
    {
        Debug.Log("[SHOP] PRODUCT LIST RECEIVED : " + isSupported);
        if (isSupported)
        {
            buyingLoading.SetActive(false);
            EnableProducts(true);
        }
        else
        {
            // Without billing support the popup is closed; Close ignores its argument, so null is
            // accepted.
            Close(null);
        }
    }
#endregion
    #region PurchaseEndCallback

    void PurchaseEnd(string _error)
    {
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }    
    
    void PurchaseEndAndroid(string _productId, string _payload)
    {
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }

    void PurchaseEndOk(StoreKitTransaction _transaction)
    {
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }

    void PurchaseEndOkAndroid(string _productId, string _payload)
    {
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }

    void RestoreEndOK()
    {
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }
    void RestoreEnd(string _error)
    {
        Debug.LogError("[SHOP] Restore purchases failed: " + _error);
        EnableProducts( true);
        buyingLoading.SetActive(false);
    }
    #endregion

    public void PurchaseSuccessfulItunes(StoreKitTransaction _transaction)
    {
        // Each store entry point tags the id with its store so the subclass can match it against
        // the right ShopItem id.
        PurchaseSuccessful(_transaction.productIdentifier, ShopItem.ShopItemStore.ITUNES);
    }

    public void PurchaseSuccessfulAndroid(string _productId, string _payload)
    {
        PurchaseSuccessful(_productId, ShopItem.ShopItemStore.GOOGLE);
    }
}
