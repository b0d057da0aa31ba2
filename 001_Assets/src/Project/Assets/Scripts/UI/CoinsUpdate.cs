/*
 * Shows the player's coin count in a Text. While enabled, RefreshCoins is subscribed to the data
 * handler's OnUserDataUpdated, which keeps the count current.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

public class CoinsUpdate : MonoBehaviour
{
    [SerializeField]
    private Text coinsAmount;

    // Use this for initialization
    void Start()
    {
        RefreshCoins();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated += RefreshCoins;
    }

    void OnDisable()
    {
        // Each link is checked, so disabling during teardown does not throw when the singleton or
        // its handler is already gone.
        if (NetworkingBase.Instance != null && NetworkingBase.Instance.GetComponent<DataOperationsHandler>() != null && NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated != null)
        {
            NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated -= RefreshCoins;
        }
    }

    public void RefreshCoins()
    {
        // Zero or negative balances show "0", so -5 displays as 0.
        if (NetworkingBase.Instance.GetComponent<DataOperationsHandler>().coins > 0)
        {
            coinsAmount.text = "" + NetworkingBase.Instance.GetComponent<DataOperationsHandler>().coins;
        }
        else
        {
            coinsAmount.text = "0";
        }
    }
}
