/*
 * Builds the special-event day strip. On Start it fills each day card with that event's reward
 * icons and amounts, then gives each card a status by comparing its index with
 * PlayerInfoKeeper.currentSpecialEventCount. Index i of the days list is paired with index i of
 * the settings' specialEventsList throughout, so days needs at least as many entries as that list.
 * ClaimReward is the public entry point: it pays out one day's rewards and, once the payout is
 * settled, marks the card claimed and records it in PlayerInfoKeeper. Status changes reach the UI
 * simply by assigning CurrentDayStatus on the card.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyEventManager : MonoBehaviour
{
    [SerializeField] List<DailyEventObjectParametrs> days;

    private void Start()
    {
        // Reward icons and amounts are filled first, so the status pass below only has to switch
        // frames, buttons and icons.
        InitializeDaysRewardUI();

        // Each day falls in exactly one of three bands around currentSpecialEventCount. For
        // example, with five events and a count of 2, days 0 and 1 are past (won), day 2 is today,
        // and days 3 and 4 are still locked.
        for (int i = 0; i < Singleton<SettingsManager>.Instance.gameModeSettings.specialEventsList.Count; i++)
        {
            // Past days are treated as won, and only their claim flag decides between unclaimedWin
            // and claimedWin.
            if (i < PlayerInfoKeeper.currentSpecialEventCount)
            {
                days[i].CurrentDayStatus = GetWonDayStatus(i);
            }

            if (i == PlayerInfoKeeper.currentSpecialEventCount)
            {
                days[i].CurrentDayStatus = GetCurrentDayStatus(i);
            }

            if (i > PlayerInfoKeeper.currentSpecialEventCount)
            {
                days[i].CurrentDayStatus = GetInactiveDayStatus(i);
            }
        }
    }

    /// <summary>
    /// Maps a won day to unclaimedWin or claimedWin from the per-day claim flag kept by
    /// PlayerInfoKeeper.
    /// </summary>
    private DayStatus GetWonDayStatus(int dayNumber)
    {
        if (PlayerInfoKeeper.IsDayRewardAlreadyClaimed(dayNumber) == false)
        {
            return DayStatus.unclaimedWin;
        }
        else
        {
            return DayStatus.claimedWin;
        }
    }

    /// <summary>
    /// Today's card stays active while the day's event is still running. Once it has ended, the
    /// stored result picks a won status (claimed or not) or lost.
    /// </summary>
    private DayStatus GetCurrentDayStatus(int dayNumber)
    {
        DayStatus currentDayStatus = DayStatus.active;

        if (PlayerInfoKeeper.IsCurrentDayEventActive == false)
        {
            if (PlayerInfoKeeper.IsDayEventWon(dayNumber) == true)
            {
                currentDayStatus = GetWonDayStatus(dayNumber);
            }
            else
            {
                currentDayStatus = DayStatus.lost;
            }
        }
        else
        {
            currentDayStatus = DayStatus.active;
        }

        return currentDayStatus;
    }

    /// <summary>
    /// Returns inactive for any day number.
    /// </summary>
    private DayStatus GetInactiveDayStatus(int dayNumber)
    {
        return DayStatus.inactive;
    }

    /// <summary>
    /// Pays out the rewards of specialEventsList[day] and marks card day as claimed. day must be a
    /// valid index into both specialEventsList and days.
    /// </summary>
    public void ClaimReward(int day)
    {
        SpecialEventData specialEventData = Singleton<SettingsManager>.Instance.gameModeSettings.specialEventsList[day];

        // A skin is requested only when the reward field is present and non-empty.
        if (specialEventData.skinReward != null && specialEventData.skinReward.Length > 0)
        {
            Singleton<NetworkingBase>.Instance.RecieveSkinReward(specialEventData.skinReward);
        }

        // Boosters and energy are added to the local counters at once, whether or not a coin
        // reward is still pending on the network side.
        PlayerInfoKeeper.lifeBoostersAmount += specialEventData.lifeBoosterReward;
        PlayerInfoKeeper.shieldBoostersAmount += specialEventData.shieldBoosterReward;
        PlayerInfoKeeper.additionalEnergyPoints += specialEventData.energyReward;

        // With coins, the claimed state waits for the networking layer to report updated user
        // data; without coins it is set immediately in the else branch.
        if (specialEventData.coinsReward > 0)
        {
            Singleton<NetworkingBase>.Instance.RecieveCoinsReward(specialEventData.coinsReward);
            // Declared as null first so the lambda can refer to its own delegate and unsubscribe
            // itself, making the handler run once.
            System.Action onClaimed = null;
            // Only the first OnUserDataUpdated after this call marks the day. If that event never
            // fires, the card stays unclaimed and the claim flag is not saved.
            Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated += onClaimed = () =>
            {
                Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated -= onClaimed;
                days[day].CurrentDayStatus = DayStatus.claimedWin;
                PlayerInfoKeeper.SetDayReward(day, true);
            };
        }
        else
        {
            days[day].CurrentDayStatus = DayStatus.claimedWin;
            PlayerInfoKeeper.SetDayReward(day, true);
        }
    }

    /// <summary>
    /// For every event, counts how many of the four reward kinds are positive. It then shows the
    /// double panel for two or more, the single panel for exactly one, or neither for none.
    /// </summary>
    private void InitializeDaysRewardUI()
    {
        for (int i = 0; i < Singleton<SettingsManager>.Instance.gameModeSettings.specialEventsList.Count; i++)
        {
            SpecialEventData data = Singleton<SettingsManager>.Instance.gameModeSettings.specialEventsList[i];

            bool isPositiveRewardFound = false;
            bool isMultipleRewardsFound = false;

            int _energyReward = data.energyReward;
            int _coinsReward = data.coinsReward;
            int _lifeBoosterReward = data.lifeBoosterReward;
            int _shieldBoosterReward = data.shieldBoosterReward;
            int nonZero = 0;

            // The order here is energy, coins, life booster, shield booster, which matches the
            // rewardIcons indices 0 to 3 used below.
            int[] rewards = new int[] { _energyReward, _coinsReward, _lifeBoosterReward, _shieldBoosterReward };

            // isPositiveRewardFound turns true on the first positive amount, and
            // isMultipleRewardsFound on the second.
            for (int j = 0; j < rewards.Length; j++)
            {
                if (rewards[j] > 0)
                {
                    nonZero++;
                    if (isPositiveRewardFound)
                    {
                        isMultipleRewardsFound = true;
                    }
                    else
                    {
                        isPositiveRewardFound = true;
                    }
                }
            }

            bool isFirstSlotFilled = false;

            // The first positive kind in the fixed order takes the first slot, and each later
            // positive kind writes the second slot, so the last one wins. For example, energy 5,
            // coins 10 and shield 2 gives 5 energy in slot one and 2 shield in slot two.
            if (isMultipleRewardsFound)
            {
                days[i].doubleRewardPanel.SetActive(true);
                days[i].singleRewardPanel.SetActive(false);

                if (_energyReward > 0)
                {
                    if(isFirstSlotFilled == false)
                    {
                        days[i].firstRewardImage.sprite = days[i].rewardIcons[0];
                        days[i].firstRewardAmount.text = _energyReward.ToString();
                        isFirstSlotFilled = true;
                    }
                    else
                    {
                        days[i].secondRewardImage.sprite = days[i].rewardIcons[0];
                        days[i].secondRewardAmount.text = _energyReward.ToString();
                    }
                }
                if (_coinsReward > 0)
                {
                    if (isFirstSlotFilled == false)
                    {
                        days[i].firstRewardImage.sprite = days[i].rewardIcons[1];
                        days[i].firstRewardAmount.text = _coinsReward.ToString();
                        isFirstSlotFilled = true;
                    }
                    else
                    {
                        days[i].secondRewardImage.sprite = days[i].rewardIcons[1];
                        days[i].secondRewardAmount.text = _coinsReward.ToString();
                    }
                }
                if (_lifeBoosterReward > 0)
                {
                    if (isFirstSlotFilled == false)
                    {
                        days[i].firstRewardImage.sprite = days[i].rewardIcons[2];
                        days[i].firstRewardAmount.text = _lifeBoosterReward.ToString();
                        isFirstSlotFilled = true;
                    }
                    else
                    {
                        days[i].secondRewardImage.sprite = days[i].rewardIcons[2];
                        days[i].secondRewardAmount.text = _lifeBoosterReward.ToString();
                    }
                }
                if (_shieldBoosterReward > 0)
                {
                    if (isFirstSlotFilled == false)
                    {
                        days[i].firstRewardImage.sprite = days[i].rewardIcons[3];
                        days[i].firstRewardAmount.text = _shieldBoosterReward.ToString();
                        isFirstSlotFilled = true;
                    }
                    else
                    {
                        days[i].secondRewardImage.sprite = days[i].rewardIcons[3];
                        days[i].secondRewardAmount.text = _shieldBoosterReward.ToString();
                    }
                }

                continue;
            }

            // Exactly one kind is positive here, so only one of the four checks below writes to
            // the single slot.
            if (isPositiveRewardFound)
            {
                days[i].singleRewardPanel.SetActive(true);
                days[i].doubleRewardPanel.SetActive(false);

                if (_energyReward > 0)
                {
                    days[i].singleRewardImage.sprite = days[i].rewardIcons[0];
                    days[i].singleRewardAmount.text = _energyReward.ToString();
                }
                if (_coinsReward > 0)
                {
                    days[i].singleRewardImage.sprite = days[i].rewardIcons[1];
                    days[i].singleRewardAmount.text = _coinsReward.ToString();
                }
                if (_lifeBoosterReward > 0)
                {
                    days[i].singleRewardImage.sprite = days[i].rewardIcons[2];
                    days[i].singleRewardAmount.text = _lifeBoosterReward.ToString();
                }
                if (_shieldBoosterReward > 0)
                {
                    days[i].singleRewardImage.sprite = days[i].rewardIcons[3];
                    days[i].singleRewardAmount.text = _shieldBoosterReward.ToString();
                }

                continue;
            }

            // No positive reward, so both panels are hidden.
            days[i].singleRewardPanel.SetActive(false);
            days[i].doubleRewardPanel.SetActive(false);
        }
    }
}
