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
        Text message2 = Instantiate(messageSample, transform);
		message2.GetComponent<Text>().text = $"{userName}: {message}";
        Destroy(message2.gameObject, messageFadeTime);
    }
}
