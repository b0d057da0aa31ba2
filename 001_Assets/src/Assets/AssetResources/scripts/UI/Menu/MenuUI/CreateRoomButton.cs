/*
 * Turns the create-room form into room settings, marked as CreateRoom, and loads the scene named
 * by trackName. MainMenuView.CreateRoom sets trackName before the form is used. Every setting is
 * written before LoadScene, so all of them are in place when the new scene starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreateRoomButton : MonoBehaviour
{
    [SerializeField]
    private InputField name;
    [SerializeField]
    private InputField password;
    [SerializeField]
    private InputField playersCount;

	public string trackName;

    private bool allwaysActive;

    private int roomPlayersCount;

    public void OnButtonPressed()
    {
        // The locals copy the input texts, and the field called name is reached through this.name
        // because the local shadows it.
        string name = this.name.text;
        string password = this.password.text;
        // No room without a players count: an empty or non-numeric one leaves the form as it is.
        if (!int.TryParse(playersCount.text, out this.roomPlayersCount))
            return;

        // The players count reaches the settings only after a successful parse, while name and
        // password may be empty.
        Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = roomPlayersCount;
        Singleton<SettingsManager>.Instance.roomSettings.mapName = trackName;
        Singleton<SettingsManager>.Instance.roomSettings.roomPassword = password;
        Singleton<SettingsManager>.Instance.roomSettings.roomName= name;
        Singleton<SettingsManager>.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.CreateRoom;
        SceneManager.LoadScene(trackName);
    }
}
