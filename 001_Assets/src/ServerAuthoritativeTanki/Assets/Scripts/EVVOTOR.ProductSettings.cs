/*
 * Catalogs what the shop sells: skins priced in coins and coin packs bought with money, both
 * edited in the Inspector as lists. The avatars and refills properties turn these lists into
 * dictionaries keyed by SKU, building a new dictionary on every read. GetSkinIdBySKU maps a skin
 * SKU back to its list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductSettings : MonoBehaviour
{
    // Index in this list = skin id (index in characterSettings.avatarsList).
    // Price > 0: sold in the shop; < 0: only through a random buy; 0: free first skin.
    [SerializeField]
    private List<SkinProduct> skins = new List<SkinProduct>()
    {
        new SkinProduct { sku = "skin.dragon", price = 0 },
        new SkinProduct { sku = "skin.knight", price = 500 },
        new SkinProduct { sku = "skin.ninja", price = 800 },
        new SkinProduct { sku = "skin.princess", price = 1200 },
        new SkinProduct { sku = "skin.robot", price = -1 },
        new SkinProduct { sku = "skin.pirate", price = -1 }
    };

    [SerializeField]
    private int randomSkinPrice = 300;

    // Coin packs sold by the store.
    [SerializeField]
    private List<RefillItem> coinPacks = new List<RefillItem>()
    {
        new RefillItem { sku = "prod.small_coins_pack", coins = 100, localizedPrice = "$0.99" },
        new RefillItem { sku = "prod.middle_coins_pack", coins = 500, localizedPrice = "$3.99" },
        new RefillItem { sku = "prod.big_coins_pack", coins = 1200, localizedPrice = "$7.99" },
        new RefillItem { sku = "prod.mega_coins_pack", coins = 3000, localizedPrice = "$14.99" }
    };

    // SKU -> price in coins; "skin.random" is the price of a random skin.
    public Dictionary<string, int> avatars
    {
        get
        {
            // A new dictionary on each get, so callers may change it without touching the lists,
            // at the cost of one allocation per read.
            Dictionary<string, int> result = new Dictionary<string, int>();

            foreach (SkinProduct skin in skins)
            {
                // Add throws ArgumentException on a repeated key, so every skin SKU must be unique
                // and none may be "skin.random".
                result.Add(skin.sku, skin.price);
            }

            result.Add("skin.random", randomSkinPrice);
            return result;
        }
    }

    public Dictionary<string, RefillItem> refills
    {
        get
        {
            Dictionary<string, RefillItem> result = new Dictionary<string, RefillItem>();

            foreach (RefillItem pack in coinPacks)
            {
                // The same rule applies here: a duplicate pack SKU makes Add throw.
                result.Add(pack.sku, pack);
            }

            return result;
        }
    }

    public int GetSkinIdBySKU(string sku)
    {
        // Returns -1 when no skin has that SKU, otherwise the first match; "skin.ninja" gives 2.
        return skins.FindIndex(skin => skin.sku == sku);
    }
}

[System.Serializable]
public class SkinProduct
{
    public string sku;
    public int price;
}

[System.Serializable]
public class RefillItem
{
    public string sku;
    public int coins;
    public string localizedPrice;
}
