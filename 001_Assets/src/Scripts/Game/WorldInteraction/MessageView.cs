/*
 * Shows the latest message, plus the sender name when that field is assigned, then hides itself
 * once messageFadeTime seconds pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageView : MonoBehaviour
{
	[SerializeField]
	private int messageFadeTime = 3;
	[SerializeField]
	private Text message;
	[SerializeField]
	private Text userName;

	private float messageTimer;
	private bool isMessageRecieved;

	public void OnMessageRecieved(string userName, string message)
	{
		if(this.userName != null)
		{
			this.userName.text = userName;
		}
		OnMessageRecieved(message);
	}

	public void OnMessageRecieved (string message)
	{		
		this.message.text = message;
		gameObject.SetActive(true);
		// A new message restarts the countdown, so the view stays up for messageFadeTime seconds
		// after the last one.
		messageTimer = messageFadeTime;
		isMessageRecieved = true;
	}
	
	private void FixedUpdate()
	{
		if(isMessageRecieved)
		{
			messageTimer -= Time.deltaTime;
			if(messageTimer <= 0)
			{
				isMessageRecieved = false;
				gameObject.SetActive(false);
			}
		}
	}
}
