/*
 * Buy checks the coin balance held by the DataOperationsHandler on the networking object. On a
 * shortfall it opens the not-enough-money window; otherwise it starts a consumable purchase on the
 * server and raises OnBoosterPurchaseDone. The booster counters rise right after the purchase is
 * started, without waiting for a reply. The activation flags are only stored in PlayerInfoKeeper.
 */
using System;
using NetworkBase.Serialization;
using UnityEngine;

// The "BoostersBuy" screen before a race: buys and activates life and shield boosters, then starts the run.
public class BoosterManager : MonoBehaviour
{
    /// <summary>
    /// Arguments are the amount, always 1 here, then the price and the sku.
    /// </summary>
    public Action<int, int, string> OnBoosterPurchaseDone;

    [SerializeField]
    private int lifeBoosterPrice = 50;
    [SerializeField]
    private int shieldBoosterPrice = 50;
    [SerializeField]
    private GameObject notEnoughtMoneyWindow;

    public void BuyLifeBooster()
    {
        if (Buy("booster.life", lifeBoosterPrice))
            PlayerInfoKeeper.lifeBoostersAmount++;
    }

    public void BuyShieldBooster()
    {
        if (Buy("booster.shield", shieldBoosterPrice))
            PlayerInfoKeeper.shieldBoostersAmount++;
    }

    public void ActivateLifeBoosters(bool isActivated)
    {
        PlayerInfoKeeper.isLifeBoostersActivated = isActivated;
    }

    public void ActivateShieldBoosters(bool isActivated)
    {
        PlayerInfoKeeper.isShieldBoostersActivated = isActivated;
    }

    // The run costs energy here; the map comes from the room's maps pool.
    public void Play()
    {
        GameEnergyManager.DecreaseEnergy();
        RoomSettings roomSettings = Singleton<SettingsManager>.Instance.roomSettings;
        // Int Random.Range excludes the upper bound, so with 3 maps the index is 0, 1 or 2.
        roomSettings.mapName = roomSettings.mapsPool[UnityEngine.Random.Range(0, roomSettings.mapsPool.Count)];
        SceneLoader.LoadScene(roomSettings.mapName);
    }

    private bool Buy(string sku, int price)
    {
        // Coins equal to the price pass: 50 coins buys a booster priced 50.
        if (Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().coins < price)
        {
            notEnoughtMoneyWindow.SetActive(true);
            return false;
        }

        Singleton<NetworkingBase>.Instance.BeginPurchase(PurchaseType.BuyConsumable, sku, price);

        if (OnBoosterPurchaseDone != null)
            OnBoosterPurchaseDone(1, price, sku);

        return true;
    }
}
