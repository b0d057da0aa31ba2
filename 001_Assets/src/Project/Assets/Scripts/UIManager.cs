/*
 * Singleton that drives the in-game HUD through a match. Its Start coroutine waits for the
 * networking singleton. It then subscribes to the room-ready, all-finished and disqualified events
 * from GameManager and to the error and connection-lost events from networking. Those handlers,
 * and the public methods called from elsewhere, switch between the play HUD, spectator view,
 * end-game views, rewards window and connection-lost window. Bot events skip the waiting and
 * end-game screens and show the rewards window instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Common;



public class IngameUIManager : Singleton<IngameUIManager>
{
	[SerializeField]
	public bool enableDebugInfo;
	[SerializeField]
	private WaitForGameView waitForGameView;
	[SerializeField]
	private GameObject waitForSpecialEvent;

	[SerializeField]
	private GameObject mobileView;

	[SerializeField]
	private LeaderBoardView leaderBoardView;

	[SerializeField]
	private GameObject gameEndView;

	[SerializeField]
	private GameObject InGameUI;
	[SerializeField]
	private GameObject SpectatorUI;
	[SerializeField]
	private GameObject debugInfo;
	[SerializeField]
	private GameObject loosePanel;

	[SerializeField]
	private GameObject connectionLostWindow;

	[SerializeField]
	private LifeChargesView lifesView;

	[SerializeField]
	private SegmentEndView segmentEndPanel;

	[SerializeField]
	private Text rushTime;

    [SerializeField]
    private GameObject chatPannel;

	[SerializeField]
	private FinalCountdownView finalCountdownView;

	#region SpeedBoostSystem

	/// <summary>
	/// Read-only pass-through to the start boost button's current zone.
	/// </summary>
	public CharacterSettings.StartBoostZones currentBoostZone
	{
		get
		{
			return overchargeButton.currentBoostZone;
		}
	}

	[SerializeField]
	private StartBoostButton overchargeButton;

	#endregion


	#region REWARDS_AND_MAP

	[SerializeField]
	public GameObject rewardsWindow;

	[SerializeField]
	private GameObject usersProgressMapUI;

	[SerializeField]
	private UsersProgressMapView usersProgressMapView;

	#endregion


	IEnumerator Start()
    {
        // Polls each frame until NetworkingBase.Instance exists, because the subscriptions below
        // need it.
        while (NetworkingBase.Instance == null)
        {
            yield return null;
        }

		debugInfo.SetActive(enableDebugInfo);
		GameManager.Instance.OnRoomIsReady += OnGameStart;
		GameManager.Instance.OnAllUsersAreFinished += OnGameEnd;
		GameManager.Instance.OnPlayerDisqualified += OnDisqualified;
		NetworkingBase.Instance.OnErrorHandled += OnErrorHandled;
		NetworkingBase.Instance.OnConnectionLost += onDisconection;

		// The waiting-for-players view appears unless the room is always active, and bot events
		// hide it in either case.
		if(!SettingsManager.Instance.roomSettings.isAllwaysActive)
			waitForGameView.gameObject.SetActive(true);

		if(SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent)
		{
			waitForGameView.gameObject.SetActive(false);
		}
	}
	


	private void OnDestroy()
	{
		// Only the networking events are unsubscribed here, and only when that singleton still
		// exists.
		if(NetworkingBase.Instance == null)
		{
			return;
		}

		NetworkingBase.Instance.OnErrorHandled -= OnErrorHandled;
		NetworkingBase.Instance.OnConnectionLost -= onDisconection;
	}



	public void ChangePreGameTime(int time)
	{
		waitForGameView.SetTimeoutText(time);
	}

	public void SegmentTimerChanged(int time)
	{
		loosePanel.SetActive(false);

		// A positive time shows the leader countdown and the spectator view. Zero or less clears
		// the text, hides the segment panel and returns to the play HUD.
		if(time > 0)
		{
			string timeString = FormatTimeMMSS(time);
			rushTime.text = "Leader in checkpoint! <size=30>" + timeString + "</size>  to start from checkpoint";
			SpectatorModOn(true);
		}
		else
		{
			rushTime.text = string.Empty;
			segmentEndPanel.gameObject.SetActive(false);
			SpectatorModOn(false);
		}
	}

	public void RushTimerChanged(int time)
	{
		if(time > 0)
		{
			string timeString = FormatTimeMMSS(time);
			rushTime.text = "Checkpoint! <size=30>" + timeString + "</size>  to start from checkpoint";
		}
		else
		{
			rushTime.text = string.Empty;
		}
	}

	public void StartPreGameTimeout()
	{
	
		waitForGameView.StartPreGameTimeout();
	}

	public void ShowMobileUI()
	{
		mobileView.SetActive(true);
	}

	public void HideJoystick()
	{
		// Transform.Find returns null for a missing child, so both named children must exist under
		// mobileView.
		mobileView.transform.Find("Joystick").gameObject.SetActive(false);
		mobileView.transform.Find("ManualSprintButtons").gameObject.SetActive(true);
	}

	public void ShowSegmentPanel()
	{
		SpectatorModOn(true);
	}

	public void ShowUsersPoints()
	{
		segmentEndPanel.ShowPoints();
	}

	private bool isSpectatorGameMode;
	/// <summary>
	/// The play HUD and mobile controls are shown exactly when the spectator UI is not. The chosen
	/// value is stored for CloseEndGameMenu.
	/// </summary>
	public void SpectatorModOn(bool value)
	{
		InGameUI.SetActive(!value);
		SpectatorUI.SetActive(value);
		mobileView.SetActive(!value);
		isSpectatorGameMode = value;

		// The chat OpenChat trigger fires on every call, whether spectator mode is turned on or
		// off.
		chatPannel.GetComponent<Animator>().SetTrigger("OpenChat");
	}
	
	public void OpenEndGameMenu()
	{
		gameEndView.SetActive(true);
		// DisableInGameUI hides everything, and SpectatorModOn(true) then turns the spectator UI
		// back on, so the order of these calls matters.
		DisableInGameUI();
		SpectatorModOn(true);
		DisableUserProgressMapUI();
	}

	//shows the finish panel, or the rewards window if gameMode is bot event
	public void ShowFinishPanel()
	{
		if(SettingsManager.Instance.gameModeSettings.gameMod != GameMode.BotEvent)
		{
		    var thisFinishPanel = gameEndView.GetComponent<FinishPanel>();
		    thisFinishPanel.gameObject.SetActive(true);
	        thisFinishPanel.InitLeaderBoard();
	        thisFinishPanel.ShowFinalMenu();
	        DisableInGameUI();
	        SpectatorModOn(true);
		}
		else
		{
			rewardsWindow.SetActive(true);
		}
	}
	
	public void CloseEndGameMenu()
	{
		gameEndView.SetActive(false);
		// After OpenEndGameMenu the stored mode is true, so closing the menu returns to the
		// spectator view and not to the play HUD.
		SpectatorModOn(isSpectatorGameMode);
	}
	

	public void DisableInGameUI()
	{
		// Null checks let this run when some views are unassigned or already destroyed.
		if(InGameUI != null)
		{
			InGameUI.SetActive(false);
		}
		if(SpectatorUI != null)
		{
			SpectatorUI.SetActive(false);
		}
		if(mobileView != null)
		{
			mobileView.SetActive(false);
		}
	}

	public void DisableUserProgressMapUI()
	{
		usersProgressMapUI.SetActive(false);
	}

	public void HideWaitingForPlayersWindow()
	{
		waitForGameView.gameObject.SetActive(false);
	}

	public void ShowFinalCountDown()
	{
		finalCountdownView.gameObject.SetActive(true);
	}

	public void HideFinalCountDown()
	{
		finalCountdownView.gameObject.SetActive(false);
	}
	
	public void ChangeLifesCount(int lifeCount)
	{
		lifesView.SetLifes(lifeCount);
	}

	public void OnMessageReecieved(string userName, string message, int userId)
	{
        usersProgressMapView.OnMessageRecieved(userName, message);

        gameEndView.GetComponent<FinishPanel>().ShowChatMessage(userName, message, userId);
    }


	private void OnGameStart()
	{
		waitForGameView.gameObject.SetActive(false);

		overchargeButton.gameObject.SetActive(false);

	}

	private void OnGameEnd()
	{

		if(SettingsManager.Instance.gameModeSettings.gameMod != GameMode.BotEvent)
		{
			DisableInGameUI();
	        gameEndView.GetComponent<FinishPanel>().ShowFinalMenu();
	        OpenEndGameMenu();
		}
	}

	private void OnDisqualified()
	{
		if(SettingsManager.Instance.gameModeSettings.gameMod != GameMode.BotEvent)
		{
			// A disqualified player switches to spectating only if the end-game view is not
			// already open.
			if(!gameEndView.activeSelf)
			{

				SpectatorModOn(true);

			}
		}
	}

	private void onDisconection()
	{
		DisableInGameUI();
		GameManager.Instance.Leave();

		// With no push type, the connection-lost window is shown on top as the last sibling.
		// Otherwise the game returns to MainMenu.
		if(SettingsManager.Instance.pushSettings.PushType == PushTypeEnum.None)
		{
			connectionLostWindow.SetActive(true);
			connectionLostWindow.transform.SetAsLastSibling();
		}
		else
		{
			SceneLoader.LoadScene("MainMenu");
		}
	}

	private void OnErrorHandled(NetworkBase.ErrorCode errorCode)
	{
		// Every listed error code leads to the same disconnect handling, and other codes are
		// ignored.
		switch(errorCode)
		{
            case NetworkBase.ErrorCode.CHECKPOINT_IS_ALREADY_ACTIVE:
                onDisconection();
                break;
            
            case NetworkBase.ErrorCode.RoomIsNotExistOrWasDispiosed:
            case NetworkBase.ErrorCode.ROOM_IS_CLOSED:
				onDisconection();
                break;

            case NetworkBase.ErrorCode.GAME_ALREADY_STARTED:
				onDisconection();
                break;

			case NetworkBase.ErrorCode.GAME_ALREADY_FINISHED:
				onDisconection();
                break;

			case NetworkBase.ErrorCode.UNDEFINED_ERROR:
				onDisconection();
                break;
		}
	}

	private string FormatTimeMMSS(int time)
	{
		// Only the minutes and seconds components are shown. For example, 75 becomes "01:15", and
		// 3725 becomes "02:05" because the hour is dropped.
		TimeSpan timeSpan = TimeSpan.FromSeconds(time);

		return string.Format("{0:D2}:{1:D2}",
    	timeSpan.Minutes, 
    	timeSpan.Seconds
		);
	}
}
