using UnityEngine;

public class CloseGameButton : MonoBehaviour {

    //Close the damn thing!
	public void OnClick()
    {
        // In the editor this call does nothing; it only quits a built player.
        Application.Quit();
    }
}
