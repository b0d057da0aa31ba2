/*
 * Builds the shop's button list at start. Avatar products with a positive price are collected
 * first, then one buy button per avatar and one per coin refill is spawned under shopContent.
 * Avatar buttons buy a skin once with in-game coins through NetworkingBase and raise OnItemBought;
 * refill buttons hand their SKU to DataOperationsHandler.Refill. The avatars dictionary must be
 * filled before the avatar buttons are made, which is why Start calls the methods in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour {
    public Action<int, string, string>  OnItemBought;
    [SerializeField]
    List<Sprite> goldRefilIcons;
    [SerializeField]
    GameObject notEnoughtMoneyWindow;
    [SerializeField]
    GameObject avatarBuyButtonPrefab; //Need for Skin shop
    Dictionary<string, int> avatars = new Dictionary<string, int>();
    [SerializeField]
    GameObject goldBuyButtonPrefab; //Need for Shop coins
    [SerializeField]
    Transform shopContent;

	void Start () {
        getShopProducts();
        createShopAvatarButtons();
        createShopRefillButtons();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    //=============================Methods for character skin shop buttons===============================
    public void getShopProducts()
    {
        // Skips entries priced at zero or below and the skin.random entry. Add throws on a key
        // already present, so this is meant to run once.
        foreach (var key in Singleton<SettingsManager>.Instance.products.avatars)
        {
            if (key.Value > 0 && key.Key != "skin.random")
            {
                avatars.Add(key.Key, key.Value);
            }
        }
    }

    public void createShopRefillButtons()
    {
        foreach (var key in Singleton<SettingsManager>.Instance.products.refills)
        {
            GameObject shopButton = Instantiate(goldBuyButtonPrefab, shopContent);
            // Refill SKUs outside these four keep whatever icon the prefab has. goldRefilIcons
            // must hold the small, middle, big and mega icons at indexes 0 to 3.
            switch (key.Key)
            {
                case "prod.small_coins_pack": shopButton.transform.Find("Icon").GetComponent<Image>().sprite = goldRefilIcons[0]; break;
                case "prod.middle_coins_pack": shopButton.transform.Find("Icon").GetComponent<Image>().sprite = goldRefilIcons[1]; break;
                case "prod.big_coins_pack": shopButton.transform.Find("Icon").GetComponent<Image>().sprite = goldRefilIcons[2]; break;
                case "prod.mega_coins_pack": shopButton.transform.Find("Icon").GetComponent<Image>().sprite = goldRefilIcons[3]; break;
            }
            shopButton.transform.Find("Price").GetComponent<Text>().text = "" + key.Value.localizedPrice;
            shopButton.transform.Find("Name").GetComponent<Text>().text = key.Value.coins.ToString() + "";
            RectTransform menuRectTransform = shopButton.GetComponent<RectTransform>();
            // Forces unit scale and zero depth on the spawned button so it lays out flat in the
            // content, whatever the prefab carries.
            menuRectTransform.localScale = Vector3.one;
            menuRectTransform.localPosition = new Vector3(menuRectTransform.localPosition.x, menuRectTransform.localPosition.y, 0);

            // Each loop iteration has its own key variable, so every button's lambda sends its own
            // SKU.
            shopButton.GetComponent<Button>().onClick.AddListener( ()=>  RefillBuy(key.Key) );

        }
    }

    public void createShopAvatarButtons()
    {
        foreach (var key in avatars)
        {
            GameObject shopButton = Instantiate(avatarBuyButtonPrefab, shopContent);
            shopButton.transform.Find("Cost").GetComponent<Text>().text = "" + key.Value;
            int skinIndex = Singleton<SettingsManager>.Instance.products.GetSkinIdBySKU(key.Key);           
            shopButton.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[skinIndex];
            shopButton.transform.Find("Name").GetComponent<TextController>().ChangeLableName(key.Key);
            RectTransform menuRectTransform = shopButton.GetComponent<RectTransform>();
            menuRectTransform.localScale = Vector3.one;
            menuRectTransform.localPosition = new Vector3(menuRectTransform.localPosition.x, menuRectTransform.localPosition.y, 0);

            // A skin already in the purchased list gets a disabled button and no click handler.
            if (NetworkingBase.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList.Contains(key.Key))
            {
                shopButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                shopButton.GetComponent<Button>().onClick.AddListener(() => NonConsumableBuy(key.Key, key.Value, shopButton.GetComponent<Button>()));               
            }
        }
    }

    public void NonConsumableBuy(string SKU, int price, Button shopButton)
    {
        // Example: with 100 coins, a skin priced 150 opens the not-enough-money window and nothing
        // is bought. At 150 or more, the button is disabled first so it cannot start a second
        // purchase. Then the purchase begins and OnItemBought receives the price, the SKU and the
        // category Skin.
        if (NetworkingBase.Instance.GetComponent<DataOperationsHandler>().coins >= price)
        {
            shopButton.GetComponent<Button>().interactable = false;
            NetworkingBase.Instance.BeginPurchase(NetworkBase.Serialization.PurchaseType.NonConsumable, SKU, price);
            OnItemBought(price, SKU, "Skin");
        }
        else
        {
            notEnoughtMoneyWindow.SetActive(true);
        }
    }

    public void RefillBuy(string SKU)
    {
        NetworkingBase.Instance.GetComponent<DataOperationsHandler>().Refill(SKU);
    }
    //========================================================================================
}
