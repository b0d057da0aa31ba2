/*
 * Adds each chat line as a copy of messageSample under this object, showing name and text, and
 * destroys it after messageFadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatView : MonoBehaviour
{
	[SerializeField]
	private int messageFadeTime = 3;
	[SerializeField]
	private Text messageSample;
	
	public void OnMessageRecieved (string userName, string message)
	{
        Text messageText = Instantiate(messageSample, transform);
		messageText.text = $"{userName}: {message}";
        Destroy(messageText.gameObject, messageFadeTime);
    }
}
