/*
 * Runs the main menu, switching among the login, lobby, room search and room creation panels and
 * reacting to network errors. Start makes sure a networking client exists, listens for its errors,
 * and treats a client still unconnected after one second as a disconnect. OnDestroy removes that
 * listener. Each Show, Select and Create method turns one panel on and the other three off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuView : MonoBehaviour {
	[SerializeField]
	private GameObject loginView;
	[SerializeField]
	private GameObject findRoomView;
	[SerializeField]
	private GameObject lobbyView;
	[SerializeField]
	private GameObject createRoom;
    [SerializeField]
    private GameObject disconnectionWindow;
    [SerializeField]
    private GameObject networkClient;

	// Use this for initialization
	IEnumerator Start () {
		loginView.SetActive(true);
        if (Singleton<NetworkingBase>.Instance == null)
        {
            // The next line uses Instance right away, so the spawned client prefab has to register
            // itself during instantiation.
            Instantiate(networkClient);
        }

        Singleton<NetworkingBase>.Instance.OnErrorHandled += OnDisconnect;
        // Gives the connection one second before reporting ConnectivityError.
        yield return new WaitForSeconds(1);
        if (!Singleton<NetworkingBase>.Instance.isConnected)
            OnDisconnect(NetworkBase.ErrorCode.ConnectivityError);   
    }

    void OnDestroy(){
        if (Singleton<NetworkingBase>.Instance != null)
        {
            Singleton<NetworkingBase>.Instance.OnErrorHandled -= OnDisconnect;
        }
    }

    /// <summary>
    /// AI-controlled runs first restart the loading timeout. Then the short push type shows the
    /// disconnection window, and any other type reloads the MainMenu scene.
    /// </summary>
    void OnDisconnect(NetworkBase.ErrorCode errorCode)
    {
        if (Singleton<SettingsManager>.Instance.characterSettings.isAI)
        {
            transform.Find("LoadingScreeBackground").GetComponent<LoadingTimeoutHandler>().Restart();
        }
        if (Singleton<SettingsManager>.Instance.pushSettings.PushType == PushSettings.Type.ShortType)
        {
            disconnectionWindow.SetActive(true);
        }
        else
        {
            SceneLoader.LoadScene("MainMenu");
        }
    }

    public void ShowLobby(){
		createRoom.SetActive (false);
		findRoomView.SetActive (false);
		lobbyView.SetActive (true);
		loginView.SetActive (false);
	}

	public void ShowLoginView(){
		createRoom.SetActive (false);
		findRoomView.SetActive (false);
		lobbyView.SetActive (false);
		loginView.SetActive(true);
	}

	public void SelectRoom(string trackName){
        createRoom.SetActive (false);
		findRoomView.SetActive(true);
		lobbyView.SetActive (false);
		loginView.SetActive (false);
		// The lookup follows activation because FindObjectOfType skips inactive objects, and
		// trackName is set before the list's Start requests rooms for it.
		RoomsListContent view = GameObject.FindObjectOfType<RoomsListContent> ();
		if (view != null)
			view.trackName = trackName;
	}

	public void CreateRoom(string trackName){
		createRoom.SetActive(true);
		findRoomView.SetActive(false);
		lobbyView.SetActive (false);
		loginView.SetActive (false);

		CreateRoomButton view = GameObject.FindObjectOfType<CreateRoomButton> ();
		if (view != null)
			view.trackName = trackName;
	}
}
