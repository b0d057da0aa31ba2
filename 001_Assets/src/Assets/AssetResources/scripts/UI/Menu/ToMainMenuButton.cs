/*
 * Loads the configured main menu scene, replacing every open scene, and sends a logout through the
 * networking singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToMainMenuButton : MonoBehaviour {

    [SerializeField]
    private string MainMenuSceneName = "StartScene";

    public void OnClick(){
        // LoadScene takes effect at the end of the frame, so the logout call below still runs in
        // this scene.
        SceneManager.LoadScene(MainMenuSceneName, LoadSceneMode.Single);
        Singleton<NetworkingBase>.Instance.SendLogOut();
    }
}
