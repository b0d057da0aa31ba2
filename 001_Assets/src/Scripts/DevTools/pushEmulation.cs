/*
 * Simulates a special-event push from a button: it marks the special event as active, then
 * restarts, advances or keeps the player's daily event progress in PlayerInfoKeeper, and loads the
 * main menu.
 */
using UnityEngine;

public class pushEmulation : MonoBehaviour
{
    //Тестим события из пушей 
    public void OnButtonClick()
    {
        SettingsManager.Instance.pushSettings.PushType = PushTypeEnum.SpecialEvent;
        SettingsManager.Instance.gameModeSettings.IsSpeshialEventActived = true;

        // If a day event is already running, its progress is left as it is and the menu opens at
        // once.
        if (PlayerInfoKeeper.IsCurrentDayEventActive)
        {
            SceneLoader.LoadScene("MainMenu");
            return;
        }

        // If the current event was not won, every day reward flag is cleared and the series starts
        // again at index 0.
        if (!PlayerInfoKeeper.IsDayEventWon(PlayerInfoKeeper.currentSpecialEventCount))
        {
            for (int i = 0; i < SettingsManager.Instance.gameModeSettings.specialEventsList.Count; i++)
                PlayerInfoKeeper.SetDayReward(i, false);
            restartEvent();
        } else if (PlayerInfoKeeper.currentSpecialEventCount >= SettingsManager.Instance.gameModeSettings.specialEventsList.Count - 1)
        {
            // On the last event in the list, the series restarts only once every reward has been
            // claimed.
            if (isAllRewardsClaimed())
                restartEvent();
        } else if (!PlayerInfoKeeper.IsCurrentDayEventActive)
        {
            // Otherwise the next event in the list becomes the active one.
            PlayerInfoKeeper.currentSpecialEventCount++;
            PlayerInfoKeeper.IsCurrentDayEventActive = true;
        }

        SceneLoader.LoadScene("MainMenu");
    }

    private bool isAllRewardsClaimed()
    {
        for (int i = 0; i < SettingsManager.Instance.gameModeSettings.specialEventsList.Count; i++)
            if (!PlayerInfoKeeper.IsDayRewardAlreadyClaimed(i))
                return false;
        return true;
    }

    private void restartEvent()
    {
        PlayerInfoKeeper.currentSpecialEventCount = 0;
        PlayerInfoKeeper.IsCurrentDayEventActive = true;
    }
}
