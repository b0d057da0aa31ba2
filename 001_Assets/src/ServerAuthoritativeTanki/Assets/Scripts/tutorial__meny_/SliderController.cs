/*
 * Drives a horizontal avatar picker inside a ScrollRect. It builds one icon per purchased skin
 * SKU, optionally followed by a random-purchase icon and a locked placeholder, snaps the content
 * to the icon nearest the centre once scrolling slows, enlarges icons near the centre, and drives
 * the activate/unlock button. Start makes sure the starter skin is requested when nothing is
 * owned. OnEnable waits until some SKU is owned, then rebuilds through ReloadSlider, which stays
 * subscribed to SKU updates so every purchase rebuilds the list. Init must run its three steps in
 * order, because each one uses the counts and lists the previous step filled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Tellador.Assets.Scripts.EasyAsset;
using System.Linq;
using NetworkBase.Serialization;

public class SliderController : MonoBehaviour {
    //-------------------------------VARIABLES-----------------------------------

    [SerializeField]
    Sprite AvatarForRandomBuy;

    [SerializeField]
    GameObject notEnoughtMoneyWindow;

    /// <summary>
    /// iconsAmount counts every icon, including the two extra ones; unlockedIconsAmout counts only
    /// purchased skins.
    /// </summary>
    int iconsAmount = 0;
    int unlockedIconsAmout = 0;
    //Distance between Icons
    [SerializeField]
    int spacingX;
    //Coordinate of element on Y
    [SerializeField]
    int sliderYcoordinate;

    [SerializeField]
    GameObject contentMask;

    //Mask stats
    float maskWidth;
    //X coordinates of mask on canvas.
    float MaskCenterX;

    [SerializeField]
    GameObject content;
    //Content width
    float contentSizeOnlyElements;

    [SerializeField]
    GameObject iconPrefab;
    //Icon stats
    float iconWidth;
    float iconHeight;
    Vector2 iconCenter;

    [SerializeField]
    float scaleAmountPercent;

    bool isInitialized = false;

    //Mask middle element index
    int middleElementIndex = 0;
    /// <summary>
    /// Lets UpdateButtonStatus tell whether the centred icon changed since the previous frame.
    /// </summary>
    int lastFrameMiddleElementIndex = 0;
    //Ative element index
    int activeElementIndex = 0;

    //index of random avatar button on slider
    int randomBuyIconIndex = 0;



    List<GameObject> iconsList = new List<GameObject>();
    /// <summary>
    /// Skin ids in the order of the purchased SKU list, index-aligned with the first
    /// unlockedIconsAmout icons.
    /// </summary>
    List<int> skinOrderElements = new List<int>();

    float lastFrameContentPositionX;

    [SerializeField]
    float stopSlidingSpeed;
    [SerializeField]
    float DecelerationRate;
    [SerializeField]
    float LerpSpeed;
    bool isDraging = false;
    
    [SerializeField]
    Sprite[] iconBackgrounds;

    [SerializeField]
    UnityEngine.UI.Button setActiveButton;

    List<string> possibleToBuyRandomAvatarSKUs = new List<string>();
    
    bool isReloaded;
    /// <summary>
    /// Set when a random purchase starts so the next rebuild centres on the last owned skin;
    /// cleared in OnDisable.
    /// </summary>
    bool isRandomPurchase;

    // ------------------------------------------------------------ //

    void Start()
    {
        Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnPurchasedNonConsumableSKUsUpdated += InitFirstAvatar;
        // The handler removes itself from the event, so after this direct call it is no longer
        // subscribed.
        InitFirstAvatar(Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList);
    }

    public void InitFirstAvatar(List<string> SKUList)
    {
        // With no owned SKUs, the starter skin is requested at price 0.
        if (SKUList.Count == 0)
        {
            Singleton<NetworkingBase>.Instance.BeginPurchase(PurchaseType.NonConsumable, "skin.dragon", 0);
        }
        Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnPurchasedNonConsumableSKUsUpdated -= InitFirstAvatar;
    }

    void OnEnable()
    {
        StartCoroutine(WaitUntillFirstAvatar());
    }

    IEnumerator WaitUntillFirstAvatar()
    {
        // Polls once per frame until at least one SKU is owned.
        while (Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList.Count == 0)
        {
            yield return null;
        }
        isReloaded = false;
        Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnPurchasedNonConsumableSKUsUpdated += ReloadSlider;
        // isReloaded was cleared just above, so the slider is built right away unless the update
        // handler already ran. ReloadSlider ignores the list it is given.
        if (isReloaded == false)
        {
            ReloadSlider(new List<string>());
        }
    }


    void OnDisable()
    {
        // Unsubscribing stops purchases from rebuilding the slider while it is hidden.
        Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnPurchasedNonConsumableSKUsUpdated -= ReloadSlider;
        isRandomPurchase = false;
    }

    // ------------------------------------------------ Update ----------------------------

    void Update()
    {
        
        if (isInitialized)
        {
            //-----SCALE-----
            for (int i = 0; i < iconsList.Count; i++)
            {
                // Horizontal distance of the icon from the mask centre: the content offset plus
                // the icon's local X.
                float iconPositionInMask = content.GetComponent<RectTransform>().localPosition.x + iconsList[i].GetComponent<RectTransform>().localPosition.x;

                if (Mathf.Abs(iconPositionInMask) < iconWidth)
                {
                    //  (scaleAmountPercent - 100) / 100 * (| |iconPosition| / iconWidth - 1/* 1 - максимальное отдаление иконки от центра*/|) + 1
                    float scaleCounter = ((scaleAmountPercent - 100) / 100) * Mathf.Abs((Mathf.Abs(iconPositionInMask) / iconWidth - 1)) + 1;
                    iconsList[i].GetComponent<RectTransform>().localScale = new Vector2(scaleCounter, scaleCounter);
                }
            }

            // Snapping and button state are re-evaluated every frame once the icons exist.
            checkSlidingStatus();
            UpdateButtonStatus();
        }
    }

    //------------------------------ Initialize ------------------------
   
    public void Init()
    {
        PlayerInfoInitialize();
        ContentInitialize();
        ActiveElementInitialize();
        isInitialized = true;
    }

    public void ReloadSlider(List<string> list)
    {
        // A value of 0 is treated as 100, which makes the scale formula yield 1 and so no
        // enlargement.
        if (scaleAmountPercent == 0)
        {
            scaleAmountPercent = 100;
        }

        // Sizes are re-read from the prefab and the mask on each reload, before Init lays out the
        // icons.
        iconWidth = iconPrefab.GetComponent<RectTransform>().sizeDelta.x;
        iconHeight = iconPrefab.GetComponent<RectTransform>().sizeDelta.y;

        maskWidth = contentMask.GetComponent<RectTransform>().sizeDelta.x;
        MaskCenterX = contentMask.GetComponent<RectTransform>().localPosition.x;

        lastFrameContentPositionX = content.GetComponent<RectTransform>().localPosition.x;
        
        isReloaded = true;
        isInitialized = false;
        iconsList = new List<GameObject>();
        skinOrderElements = new List<int>();
        possibleToBuyRandomAvatarSKUs = new List<string>();

        // Old icons are destroyed, which Unity defers to the end of the frame; they are already
        // out of the fresh iconsList.
        foreach (Transform child in content.transform)
        {
            Destroy(child.gameObject);
        }
        Init();
    }

    public void checkSlidingStatus()
    {
        float contentPositionX = content.GetComponent<RectTransform>().localPosition.x;

        // The content snaps only when it is slow enough and not being dragged; the leftover
        // velocity is zeroed so the ScrollRect and the snapping lerp do not fight.
        if (Mathf.Abs(gameObject.GetComponent<ScrollRect>().velocity.x) < stopSlidingSpeed && isDraging == false)
        {
            gameObject.GetComponent<ScrollRect>().velocity = Vector2.zero;
            // The divisor equals the icon-only width divided by the icon count. Example: width
            // 100, spacing 20, three icons gives 340 / 3 ≈ 113.3. Content at 0 gives |−170| /
            // 113.3 ≈ 1.5, so index 1; at 120, 0.44 gives 0; at −120, 2.56 gives 2.
            middleElementIndex = (int)Mathf.Abs((contentPositionX - contentSizeOnlyElements / 2) / (iconWidth + (spacingX * (iconsAmount - 1) / iconsAmount)));
            LerpToMiddleElement(LerpSpeed);            
        }

        lastFrameContentPositionX = contentPositionX;
    }

    public void LerpToMiddleElement( float lerpSpeed )
    {
        // Clamps the index into the list, since moveToNextElement can push it one past the end.
        if (middleElementIndex >= iconsList.Count)
        {
            middleElementIndex = iconsList.Count - 1;
        }
        if (middleElementIndex < 0)
        {
            middleElementIndex = 0;
        }

        Vector2 newContentPosition = new Vector2(iconsList[middleElementIndex].GetComponent<RectTransform>().localPosition.x, 0);
        // Moves the content a lerpSpeed fraction of the way toward placing the icon at the mask
        // centre; a value of 1 jumps there at once.
        content.GetComponent<RectTransform>().localPosition = Vector2.Lerp(content.GetComponent<RectTransform>().localPosition, -newContentPosition, lerpSpeed);
    }

    public void moveToNextElement()
    {
        if (middleElementIndex < iconsList.Count)
        {
            // The icon leaving the centre is reset to scale 1, because Update only rescales icons
            // that are near the centre.
            iconsList[middleElementIndex].GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            middleElementIndex++;
        }
        LerpToMiddleElement(1);
    }

    public void moveToPreviousElement()
    {
        if (middleElementIndex > 0)
        {
            // Same reset as moveToNextElement before stepping left; at index 0 it only re-snaps.
            iconsList[middleElementIndex].GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            middleElementIndex--;
        }
        LerpToMiddleElement(1);
    }

    public void PlayerInfoInitialize()
    {
        int currentAmount = Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList.Count;
        for (int i = 0; i <currentAmount ; i++)
        {
            // Each purchased SKU is mapped to its skin id through the product settings, keeping
            // list order.
            skinOrderElements.Add(Singleton<SettingsManager>.Instance.products.GetSkinIdBySKU(Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList[i]));
        }
        unlockedIconsAmout = currentAmount;


        foreach (KeyValuePair<string, int> item in Singleton<SettingsManager>.Instance.products.avatars)
        {
            // Random-purchase candidates are avatars whose value is negative and whose SKU is not
            // owned yet.
            if (item.Value < 0 && !Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().purchasedNonConsumableSKUList.Contains(item.Key))
            {
                possibleToBuyRandomAvatarSKUs.Add(item.Key);
            }
        }

        if (possibleToBuyRandomAvatarSKUs.Count != 0)
        {
            // Two extra icons follow the owned ones. For example, with 3 owned skins there are 5
            // icons, the random-purchase icon is at index 3 and the locked placeholder at index 4.
            iconsAmount = currentAmount + 2;
            randomBuyIconIndex = unlockedIconsAmout;
        }
        else
        {
            iconsAmount = currentAmount;
            randomBuyIconIndex = iconsAmount + 1;
        }
    }

    public void onButtonClick(int indexElement)
    {
        // Resets the current centre icon's scale and jumps the content to the clicked icon;
        // middleElementIndex is updated later by checkSlidingStatus.
        iconsList[middleElementIndex].GetComponent<RectTransform>().localScale = Vector2.one;
        Vector2 newContentPosition = new Vector2(iconsList[indexElement].GetComponent<RectTransform>().localPosition.x, 0);
        content.GetComponent<RectTransform>().localPosition = Vector2.Lerp(content.GetComponent<RectTransform>().localPosition, -newContentPosition, 1);
    }

    public void ContentInitialize()
    {
        // Icon-only width: three icons of width 100 with spacing 20 give 2 × 20 + 3 × 100 = 340.
        float contentSizeX = (iconsAmount - 1) * spacingX + iconsAmount * iconWidth;
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSizeX, 0);


        //---- Fill in only buyed skins -----

        for (int i = 0; i < unlockedIconsAmout; i++)
        {
            //Icon position
            Vector2 iconPosition = new Vector2((iconWidth) * i + (spacingX * i) - (contentSizeX / 2) + (iconWidth / 2), sliderYcoordinate);
            //Icon instantiate
            GameObject icon = Instantiate(iconPrefab, content.transform);
            icon.GetComponent<RectTransform>().localScale = Vector3.one;
            // Icons are laid out centred on 0: with those numbers they sit at −120, 0 and 120.
            icon.GetComponent<RectTransform>().localPosition = iconPosition;
            iconsList.Add(icon);
            icon.transform.Find("Image").GetComponent<Image>().sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[skinOrderElements[i]];
            icon.transform.Find("Text").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Select"];
            // A for loop shares one variable across iterations, so each listener needs its own
            // copy of the index. Without it, every icon would report the final value.
            int temporaryIndex = i;
            icon.GetComponent<Button>().onClick.AddListener(() => onButtonClick(temporaryIndex));
        }

        //------------------------- last "avatars" -------------------------
        if (possibleToBuyRandomAvatarSKUs.Count != 0)
        {
            for (int i = unlockedIconsAmout; i < iconsAmount; i++)
            {
                //Icon position
                Vector2 iconPosition = new Vector2((iconWidth) * i + (spacingX * i) - (contentSizeX / 2) + (iconWidth / 2), sliderYcoordinate);
                //Icon instantiate
                GameObject icon = Instantiate(iconPrefab, content.transform);
                icon.GetComponent<RectTransform>().localScale = Vector3.one;
                // The first extra icon becomes the random-purchase button, showing the skin.random
                // price. The extra icons get no click listener.
                if (unlockedIconsAmout == i)
                {
                    icon.GetComponent<Image>().sprite = iconBackgrounds[0];

                    icon.transform.Find("PriceText").gameObject.SetActive(true);
                    icon.transform.Find("Text").gameObject.SetActive(false);

                    icon.transform.Find("PriceText/Price").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.products.avatars["skin.random"].ToString();
                    icon.transform.Find("Image").GetComponent<Image>().sprite = AvatarForRandomBuy;
                }
                else
                {
                    // The remaining extra icon is a locked placeholder with a hidden image.
                    icon.GetComponent<Image>().sprite = iconBackgrounds[2];

                    icon.transform.Find("Text").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Locked"]; 

                    icon.transform.Find("Image").GetComponent<Image>().color = Color.clear;
                }
                icon.GetComponent<RectTransform>().localPosition = iconPosition;
                iconsList.Add(icon);
            }
        }

        //--------------------------------------------------------------------
        contentSizeOnlyElements = contentSizeX;
        // The content is widened by the mask width minus one icon, so the first and last icons can
        // reach the mask centre. The icon-only width is kept separately for the index formula.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSizeX + maskWidth - iconWidth, 0);
    }

    public void OnDragEnd()
    {
        isDraging = false;
    }

    public void OnDragStart()
    {
        // The configured deceleration is reapplied at the start of each drag.
        gameObject.GetComponent<ScrollRect>().decelerationRate = DecelerationRate;
        isDraging = true;
    }

    public void SetActiveElement()
    {
        // On the random-purchase icon, this reads the skin.random price and picks a uniformly
        // random candidate if coins suffice, otherwise it shows the not-enough-money window. The
        // resulting SKU update rebuilds the slider through ReloadSlider.
        if (middleElementIndex == randomBuyIconIndex)
        {
            foreach (KeyValuePair<string, int> item in Singleton<SettingsManager>.Instance.products.avatars)
            {
                if (item.Key == "skin.random")
                {
                    int price = item.Value;
                    if (possibleToBuyRandomAvatarSKUs.Count != 0)
                    {
                        if (Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().coins >= price)
                        {
                            int randomValue = UnityEngine.Random.Range(0, possibleToBuyRandomAvatarSKUs.Count);
                            Singleton<NetworkingBase>.Instance.BeginPurchase(PurchaseType.NonConsumable, possibleToBuyRandomAvatarSKUs[randomValue], price);
                            isRandomPurchase = true;
                        }
                        else
                        {
                            notEnoughtMoneyWindow.SetActive(true);
                        }
                    }
                    else
                    {
                        Debug.Log("U buy all avatars");
                    }
                }
            }
        }
        else
        {
            // The previously active icon goes back to the normal background and Select label, the
            // centred one is marked active, and its skin id is stored as the player's avatar.
            iconsList[activeElementIndex].GetComponent<Image>().sprite = iconBackgrounds[0];
            iconsList[activeElementIndex].transform.Find("Text").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Select"];
            iconsList[middleElementIndex].GetComponent<Image>().sprite = iconBackgrounds[1];
            iconsList[middleElementIndex].transform.Find("Text").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Active"];
            activeElementIndex = middleElementIndex;
            setActiveButton.interactable = false;
            PlayerInfoKeeper.avatarId = skinOrderElements[activeElementIndex];
        }
    }

    public void UpdateButtonStatus()
    {
        if (lastFrameMiddleElementIndex != middleElementIndex)
        {
            // After the centre changes, the button is disabled on the already-active icon and on
            // the locked placeholder, which sits beyond the random-purchase index.
            if (activeElementIndex == middleElementIndex || middleElementIndex > unlockedIconsAmout)
            {
                setActiveButton.transform.GetChild(0).GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Activate"];
                setActiveButton.interactable = false;
            }
            else if (middleElementIndex == randomBuyIconIndex)
            {
                setActiveButton.transform.GetChild(0).GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Unlock"];
                setActiveButton.interactable = true;
            }
            else
            {
                // An owned, inactive icon enables the button only once dragging has stopped.
                if (!isDraging)
                {
                    setActiveButton.transform.GetChild(0).GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Activate"];
                    setActiveButton.interactable = true;
                }
            }
        }
        else
        {
            // While the centre is unchanged, the button is re-enabled for owned inactive icons,
            // for example after a drag ends. On the active icon neither branch runs, so the
            // disable from SetActiveElement holds.
            if (activeElementIndex != middleElementIndex && middleElementIndex < unlockedIconsAmout)
            {
                setActiveButton.transform.GetChild(0).GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Activate"];
                setActiveButton.interactable = true;
            }
            else if (activeElementIndex != middleElementIndex && middleElementIndex == randomBuyIconIndex)
            {
                setActiveButton.transform.GetChild(0).GetComponent<Text>().text = Singleton<SettingsManager>.Instance.language.currentLanguage["Unlock"];
                setActiveButton.interactable = true;
            }
        }

        // Dragging disables the button last, overriding every branch above.
        if (isDraging)
        {
            setActiveButton.interactable = false;
        }

        lastFrameMiddleElementIndex = middleElementIndex;
    }

    public void ActiveElementInitialize()
    {
        // Centres on the icon whose skin id matches the stored avatar, the last match winning;
        // with no match, the previous index is kept.
        for (int i = 0; i < skinOrderElements.Count; i++)
        {
            if (skinOrderElements[i] == PlayerInfoKeeper.avatarId)
            {
                middleElementIndex = i; 
            }
        }

        SetActiveElement();

        if (isRandomPurchase)
        {
            // After a random purchase, the last owned-skin icon is centred without being made
            // active.
            middleElementIndex = skinOrderElements.Count - 1;
        }

        // Snaps the content to the chosen icon immediately instead of easing toward it.
        LerpToMiddleElement(1);
    }
}
