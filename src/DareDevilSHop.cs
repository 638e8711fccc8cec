/*
 * Shop subclass that unlocks the full game when the configured item is bought. It marks the save
 * data as purchased, hides the shop UI, stops ads, sets the linked world's lock state from the
 * save data and saves. At start, the whole shop object hides itself if the game is already owned.
 */
using UnityEngine;

public class DareDevilSHop : Shop 
{
    public ShopItem elementToBuyToUnblockGame;
    public GameObject shopButton;
    public WorldInfo worldToUnlock;

    void Start()
    {
        if (Blackboard.Instance.saveData.gamePurchased == true)
        {
            gameObject.SetActive(false);
        }
    }

    public override void PurchaseSuccessful(string _productId, ShopItem.ShopItemStore _store)
    {
        Debug.Log("[DARE DEVIL PURCHASED] " + _productId);
        // The incoming id is compared with the item's id for the same store, so an iTunes id never
        // matches the Google entry and falls through to the error log.
        if (elementToBuyToUnblockGame != null && elementToBuyToUnblockGame.GetProductId(_store) == _productId)
        {
            Debug.Log("[SHOP] Game Unblocked");
            Blackboard.Instance.saveData.gamePurchased = true;
            if (shopButton != null)
            {
                shopButton.SetActive(false);
            }
            shopPopUp.SetActive(false);
            DareDevilAds.StopAds();
            if (worldToUnlock != null)
            {
                if (Blackboard.Instance.saveData.IsWorldUnlocked(worldToUnlock.worldNumber))
                {
                    worldToUnlock.UnlockWorld();
                }
                else
                {
                    worldToUnlock.LockWorld();
                }
            }
            Blackboard.Instance.SaveGame();
        }
        else
        {
            Debug.LogError("[SHOP] No action defined for purchased: " + _productId);
        }
    }
}
