/*
 * Grants VIP after a store purchase. Awake subscribes to the static non-consumable success event,
 * and the handler calls BuyVip. BuyVip saves a "BuyVip" marker in PlayerPrefs, switches
 * GameSettingsController to VIP and unlocks the pack knives through
 * KnifePackConteiner.ContentForBuy.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// Сlass used to buy Vip status
// This class buys another class, but the code was written in such a hurry that I had to make another class to buy it)0)))0)

public class BuyVipController : MonoBehaviour
{
    [Header("Set the Scripts")]
    [SerializeField] GameSettingsController gameSettings;                 // Variable so that the store is allowed to get the Vip status
    [SerializeField] KnifePackConteiner KnifePackConteiner;               // Variable so that the store is allowed to get the Vip status(Add VIP knife)





    private void Awake()
    {
        PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;              // Track purchase event
    }

    private void PurchaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)                         // Successful purchase event
    {
        BuyVip();                                                                                        // Successful Payment

        // The handler removes itself, so only the first purchase event after Awake runs BuyVip.
        // Awake does not run again when the component is re-enabled, so later events are not
        // handled.
        PurchaseManager.OnPurchaseNonConsumable -= PurchaseManager_OnPurchaseNonConsumable;
    }

    private void OnDisable()
    {
        PurchaseManager.OnPurchaseNonConsumable -= PurchaseManager_OnPurchaseNonConsumable;
    }


    /// <summary>
    /// Can also be called directly. It does not contact the store; it only applies the VIP content.
    /// </summary>
    public void BuyVip()
    {


        PlayerPrefs.SetString("BuyVip", "Vip");                                                          // We write what has already been purchased in the player's memory
        gameSettings.SetVip();
        KnifePackConteiner.ContentForBuy();
    }
}
