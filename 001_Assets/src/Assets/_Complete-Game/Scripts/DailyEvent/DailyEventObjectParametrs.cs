/*
 * One day card in the special-event strip. Assigning CurrentDayStatus re-skins the card at once,
 * choosing its frame sprite, status badge, character icon and which of four buttons is shown. The
 * reward icon and amount fields are public and are filled from outside by DailyEventManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyEventObjectParametrs : MonoBehaviour
{
    [SerializeField] Image MainPan;
    [SerializeField] List<Sprite> MainPanSprites;
    [SerializeField] GameObject activeCharacterIcon;
    [SerializeField] GameObject inactiveCharacterIcon;
    [SerializeField] Image dayStatusImage;
    [SerializeField] List<Sprite> dayStatusSprites;
    [SerializeField] GameObject claimButton;
    [SerializeField] GameObject disabledClaimButton;
    [SerializeField] GameObject fightButton;
    [SerializeField] GameObject disabledFightButton;
    [SerializeField] GameObject rewardPannel;

    [SerializeField] public GameObject singleRewardPanel;
    [SerializeField] public Image singleRewardImage;
    [SerializeField] public Text singleRewardAmount;

    [SerializeField] public GameObject doubleRewardPanel;
    [SerializeField] public Image firstRewardImage;
    [SerializeField] public Text firstRewardAmount;
    [SerializeField] public Image secondRewardImage;
    [SerializeField] public Text secondRewardAmount;

    /// <summary>
    /// Indexed 0 to 3 as energy, coins, life booster and shield booster by DailyEventManager.
    /// </summary>
    [SerializeField] public List<Sprite> rewardIcons;

    /// <summary>
    /// The setter always re-applies the visuals, even when the same status is assigned again.
    /// </summary>
    public DayStatus CurrentDayStatus
    {
        get => dayStatus;
        set
        {
            dayStatus = value;
            checkDayStatus();
        }
    }

    private DayStatus dayStatus;

    /// <summary>
    /// Uses MainPanSprites indices 0 to 4 and dayStatusSprites 0 and 1, so those lists need five
    /// and two entries. Only claimedWin hides rewardPannel, and only active scales the card to
    /// 1.15. The won and lost cases set the badge sprite without calling SetActive on it.
    /// </summary>
    private void checkDayStatus()
    {
        switch (CurrentDayStatus)
        {
            case DayStatus.unclaimedWin:
                MainPan.sprite = MainPanSprites[0];
                dayStatusImage.sprite = dayStatusSprites[0];
                ButtonActivation(EventButtons.Claim);
                activeCharacterIcon.SetActive(true);
                inactiveCharacterIcon.SetActive(false);
                break;
            case DayStatus.claimedWin:
                MainPan.sprite = MainPanSprites[4];
                dayStatusImage.sprite = dayStatusSprites[0];
                ButtonActivation(EventButtons.ClaimDisabled);
                activeCharacterIcon.SetActive(true);
                inactiveCharacterIcon.SetActive(false);
                rewardPannel.SetActive(false);
                break;
            case DayStatus.lost:
                MainPan.sprite = MainPanSprites[1];
                dayStatusImage.sprite = dayStatusSprites[1];
                ButtonActivation(EventButtons.FightDisabled);
                activeCharacterIcon.SetActive(false);
                inactiveCharacterIcon.SetActive(true);
                break;
            case DayStatus.active:
                MainPan.sprite = MainPanSprites[2];
                dayStatusImage.gameObject.SetActive(false);
                ButtonActivation(EventButtons.Fight);
                activeCharacterIcon.SetActive(true);
                inactiveCharacterIcon.SetActive(false);
                gameObject.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
                break;
            case DayStatus.inactive:
                MainPan.sprite = MainPanSprites[3];
                dayStatusImage.gameObject.SetActive(false);
                ButtonActivation(EventButtons.FightDisabled);
                activeCharacterIcon.SetActive(false);
                inactiveCharacterIcon.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Selects which button ButtonActivation leaves visible.
    /// </summary>
    private enum EventButtons
    {
        Claim,
        ClaimDisabled,
        Fight,
        FightDisabled
    }

    /// <summary>
    /// Turns all four buttons off before enabling one, so exactly one of them is visible after each
    /// call.
    /// </summary>
    private void ButtonActivation(EventButtons currentButton)
    {
        claimButton.SetActive(false);
        disabledClaimButton.SetActive(false);
        fightButton.SetActive(false);
        disabledFightButton.SetActive(false);

        switch (currentButton)
        {
            case EventButtons.Claim:
                claimButton.SetActive(true);
                break;
            case EventButtons.ClaimDisabled:
                disabledClaimButton.SetActive(true);
                break;
            case EventButtons.Fight:
                fightButton.SetActive(true);
                break;
            case EventButtons.FightDisabled:
                disabledFightButton.SetActive(true);
                break;
        }
    }
}
