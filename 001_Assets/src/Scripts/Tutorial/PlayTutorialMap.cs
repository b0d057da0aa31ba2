/*
 * Starts the single-player tutorial run: it caches the room settings, sets one player and the
 * tutorial map name, and loads that scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayTutorialMap : MonoBehaviour
{
    [SerializeField]
    private InputField userInput;

    [SerializeField]
    private GameObject LoadingScreenBackground;

    public void OnButtonPressed()
    {
        string mapName = "Run Tutor";
        SettingsManager.Instance.roomSettings.WriteRoomCache();
        SettingsManager.Instance.roomSettings.maxPlayers = 1;
        SettingsManager.Instance.roomSettings.mapName = mapName;
        SceneLoader.LoadScene(mapName);
    }
}
