/*
 * Button handler that plays the SoundController on this GameObject, passing false.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
	public void OnClick()
	{
		GetComponent<SoundController>().Play(false);
	}
}
