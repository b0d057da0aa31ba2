/*
 * On start, adjusts the room for bot events and turns on the UI that matches the configured push
 * type. In BotEvent mode the room cache is written before maxPlayers is set to 1, so the game runs
 * with one player.
 */
using UnityEngine;

public class PushAffector : MonoBehaviour
{
	[SerializeField]
	private GameObject princess;

	[SerializeField]
	private GameObject shopWindow;

	[SerializeField]
	private GameObject timer;

	[SerializeField]
	private GameObject specialEventUI;

	// Use this for initialization
	void Start () 
	{
		if(SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent)
		{
			SettingsManager.Instance.roomSettings.WriteRoomCache();
			SettingsManager.Instance.roomSettings.maxPlayers = 1;
		}

		// None leaves the shop, timer and special event objects as they are.
		switch(SettingsManager.Instance.pushSettings.PushType)
		{
			case PushTypeEnum.None:
				break;
			case PushTypeEnum.Shop:
				shopWindow.SetActive(true);
				break;
			case PushTypeEnum.SpecialEvent:
				timer.SetActive(true);
				specialEventUI.SetActive(true);
				break;
		}
	}
}
