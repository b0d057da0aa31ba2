/*
 * Pre-fills the stored player name and writes the entered one back on press, keeping the old name
 * when the entry is empty.
 */
using UnityEngine;
using UnityEngine.UI;

internal class EnterRoomView : MonoBehaviour
{

    [SerializeField]
    private InputField userInput;
    [SerializeField]
    private InputField trackId;

    // Use this for initialization
    void Start()
    {
        userInput.text = PlayerInfoKeeper.userName;
    }

    public void OnButtonPressed()
    {
        if (userInput.text.Length > 0)
        {
            PlayerInfoKeeper.userName = userInput.text;
        }
    }
}
