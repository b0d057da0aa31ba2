/*
 * Forwards purchase events from the BoosterManager and ShopManager found in the scene to DevToDev
 * in-app purchase analytics. It subscribes once, in Start, and only to managers that exist at that
 * moment.
 */
using UnityEngine;

public class InAppAnalytics : MonoBehaviour
{
    void Start()
    {
        if (FindObjectOfType<BoosterManager>() != null)
        {
            var boosterManager = FindObjectOfType<BoosterManager>();
            boosterManager.OnBoosterPurchaseDone += OnBoosterBought;
        }
        if (FindObjectOfType<ShopManager>() != null)
        {
            var shopManager = FindObjectOfType<ShopManager>();
            shopManager.OnItemBought += OnShopBuy;
        }
    }

    private void OnBoosterBought(int amount, int price, string name)
    {
        // Booster purchases are reported with the type "Booster" and the purchased amount.
        DevToDev.Analytics.InAppPurchase(name: name.ToString(), type: "Booster", amount: amount, price: price, currencyName: "Coins");
    }

    private void OnShopBuy(int price, string name, string type)
    {
        // Coin packs are recorded with the currency "Currency", and every other item is priced in
        // "Coins". Each shop purchase counts as an amount of 1.
        if (type != "Coins")
        {
            DevToDev.Analytics.InAppPurchase(name: name, type: type, amount: 1, price: price, currencyName: "Coins");
        }
        else
        {
            DevToDev.Analytics.InAppPurchase(name: name, type: type, amount: 1, price: price, currencyName: "Currency");
        }
    }
}
