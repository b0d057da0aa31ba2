using NetworkBase.Serialization;
using UnityEngine;

// Coin packs: the store takes the payment, then the server's purchase flow adds the coins.
public class IAPManager : Singleton<IAPManager>
{
    public void BuyProduct(string sku)
    {
        Billing.Purchase(sku, OnPurchaseResult);
    }

    private void OnPurchaseResult(string sku, bool isPaid)
    {
        if (!isPaid)
        {
            Debug.Log("Store refused the purchase of " + sku);
            return;
        }

        RefillItem item = Singleton<SettingsManager>.Instance.products.refills[sku];
        Singleton<NetworkingBase>.Instance.BeginPurchase(PurchaseType.Refill, sku, item.coins);
    }
}
