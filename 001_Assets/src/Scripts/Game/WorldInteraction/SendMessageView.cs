/*
 * Sends the text of messageText as a chat message through NetworkingBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendMessageView : MonoBehaviour {
	[SerializeField]
	private Text messageText;

	public void OnButtonPressed()
	{
		Singleton<NetworkingBase>.Instance.SendChatMessage(messageText.text);
	}
}
