/*
 * One entry in the room list. Initialize stores the room's id, track, password and player limit
 * together with the shared password field. A press with matching text writes join settings and
 * loads the track scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JoinRoomButton : MonoBehaviour {

	private int roomId;
	private string trackName;
	private InputField roomInput;
	public Text buttonText;
    private int maxPlayers;
    private string password;

    public void Initialize(int roomId, string trackName, InputField roomInput, string roomPassword, int maxPlayers){
		this.roomId = roomId;
		this.trackName = trackName;
		this.roomInput = roomInput;
        this.password = roomPassword;
		this.maxPlayers = maxPlayers;
	}

	public void OnButtonPressed(){
        // This is a plain string comparison, so a room with an empty password is joined when the
        // field is empty, and a wrong entry does nothing.
        if (roomInput.text == password)
        {

            Singleton<SettingsManager>.Instance.roomSettings.mapName = trackName;
            Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = maxPlayers;
            Singleton<SettingsManager>.Instance.roomSettings.roomId = roomId;
            Singleton<SettingsManager>.Instance.roomSettings.roomPassword = roomInput.text;
            Singleton<SettingsManager>.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.JoinRoom;
            SceneManager.LoadScene(trackName);
        }
    }
}
