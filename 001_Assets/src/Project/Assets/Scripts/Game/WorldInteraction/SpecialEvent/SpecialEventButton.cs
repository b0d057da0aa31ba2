/*
 * Disables the button when today's event is not active. On press it writes the room cache before
 * setting one player, sets the push type and BotEvent mode, then starts a map through
 * PlayRandomMap.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEventButton : MonoBehaviour {
	
    private void Start()
    {
        if (!PlayerInfoKeeper.IsCurrentDayEventActive)
        {
            GetComponent<Button>().interactable = false;
        }
    }

    public void OnButtonPressed()
    {
        Singleton<SettingsManager>.Instance.roomSettings.WriteRoomCache();
        Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = 1;
        Singleton<SettingsManager>.Instance.pushSettings.PushType = PushTypeEnum.SpecialEvent;
        Singleton<SettingsManager>.Instance.gameModeSettings.gameMod = GameMode.BotEvent;
       
        FindObjectOfType<PlayRandomMap>().OnButtonPressed(false);
    }
}
