/*
 * Toggles the chat panel by firing the OpenChat or CloseChat animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class OpenChatButton : MonoBehaviour
{

	[SerializeField]
	private Animator chatAnimator;

	/// <summary>
	/// Starts true, so the first click closes the chat.
	/// </summary>
	private bool isChatOpen = true;



	public void onButtonClick()
	{
		if(!isChatOpen)
		{
			chatAnimator.SetTrigger("OpenChat");
			isChatOpen = true;
		}
		else
		{
			chatAnimator.SetTrigger("CloseChat");
			isChatOpen = false;
		}
	}


}
