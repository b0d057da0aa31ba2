/*
 * Play button that sends a player who hasn't done the tutorial into the tutorial map, and
 * otherwise spends energy and loads the booster shop scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayRandomMap : MonoBehaviour
{
    [SerializeField]
    private InputField userInput;

    [SerializeField]
    private GameObject LoadingScreenBackground;
    [SerializeField]
    private GameObject InsufficienceEnergyWindow;

    // Use this for initialization
    void Start()
    {
        userInput.text = PlayerInfoKeeper.userName;
        // Until the tutorial flag is set, the button label reads Tutorial.
        if (!PlayerInfoKeeper.tutorial)
        {
            var label = transform.Find("Text").gameObject.GetComponent<TextController>();
            label.ChangeLableName("Tutorial");
        }
    }

    /// <summary>
    /// Passing checkTutorial as false skips the tutorial branch even when the tutorial isn't done.
    /// </summary>
    public void OnButtonPressed(bool checkTutorial = true)
    {
        if (userInput.text.Length > 0 || userInput == null)
        {
            if (!PlayerInfoKeeper.tutorial && checkTutorial)
            {
                string mapId = "Run Tutor";
                // Saves the current room settings before overwriting them for the one-player
                // tutorial, and the battle branch brings them back with RestoreRoomCache.
                Singleton<SettingsManager>.Instance.roomSettings.WriteRoomCache();
                Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = 1;
                Singleton<SettingsManager>.Instance.roomSettings.mapName = mapId;
                SceneLoader.LoadScene(mapId);
                transform.Find("Sound").GetComponent<SoundController>().Play();
            }
            else
            {
                // TryStartBattle decides whether energy allows a match; when it refuses, the
                // insufficient-energy window opens and no scene loads.
                if (GameEnergyManager.TryStartBattle())
                {
                    if (userInput != null)
                    {
                        PlayerInfoKeeper.userName = userInput.text;
                    }
                    Singleton<SettingsManager>.Instance.roomSettings.RestoreRoomCache();
                    LoadingScreenBackground.SetActive(true);
                    string mapId = "BoostersBuy";
                    SceneLoader.LoadScene(mapId);
                    transform.Find("Sound").GetComponent<SoundController>().Play();
                }
                else
                {
                    InsufficienceEnergyWindow.gameObject.SetActive(true);
                }
            }
        }
    }
}
