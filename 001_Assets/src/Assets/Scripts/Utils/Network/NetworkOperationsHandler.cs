/*
 * Runs the client side of a networked match. Start makes sure a NetworkingBase instance exists and
 * subscribes handlers to its events, and OnDestroy removes the same handlers. After that the
 * server drives the flow: connecting triggers Login, the login response joins or creates a room
 * according to the room settings, and the join response installs the session key and spawns
 * characters. Later events send per-player updates, ability events, finishes and end-of-game data
 * on to GameManager, IngameUIManager and each player's NetworkView. The players dictionary, keyed
 * by user id, is the shared lookup that most handlers index into.
 */
using System;
using System.Collections.Generic;
using NetworkBase.Serialization;
using UnityEngine;

public class NetworkOperaionsHandler : MonoBehaviour
{
    [SerializeField]
    private CharacterCreator characterCreator;

    public string userName = "Gary";
    /// <summary>
    /// Maps user id to that player's NetworkView. This class only reads entries and removes them,
    /// and an entry can still be present after its Unity object has been destroyed, in which case
    /// it compares equal to null.
    /// </summary>
    public Dictionary<int, NetworkView> players = new Dictionary<int, NetworkView>();

    // --------------------------------------------------
    //              Initial connection 
    //              and subscription
    // --------------------------------------------------

    private void Start()
    {
        // This must run before the subscriptions below, because they dereference
        // NetworkingBase.Instance and would throw if it were still null.
        InitializeConnection();

        NetworkingBase.Instance.OnConnectedToGameServer += OnConnectedToGameServer;
        NetworkingBase.Instance.OnDisconnectedFromGameServer += OnDisconnectedFromGameServer;
        NetworkingBase.Instance.OnLoginResponse += OnLoginResponse;
        NetworkingBase.Instance.OnJoinRoomResponse += OnJoinRoomResponse;
        NetworkingBase.Instance.OnRoomIsReady += OnRoomIsReady;
        NetworkingBase.Instance.OnSomeoneJoinRoom += OnSomeoneJoinRoom;
        NetworkingBase.Instance.OnSomeoneLeaveRoom += OnSomeoneLeaveRoom;
        NetworkingBase.Instance.OnSomeoneUpdate += OnSomeoneUpdate;
        NetworkingBase.Instance.OnSomeoneUseAbility += OnSomeoneUseAbility;
        NetworkingBase.Instance.OnSomeoneStopAbility += OnSomeoneStopAbility;
        NetworkingBase.Instance.OnSomeoneSendAbilityAction += OnSomeoneSendAbilityAction;
        NetworkingBase.Instance.OnSomeoneFinished += OnSomeoneFinished;
        NetworkingBase.Instance.OnObstacleInteract += OnObstacleInteract;
        NetworkingBase.Instance.OnPlayerDisqalified += OnPlayerDisqalified;
        NetworkingBase.Instance.OnRefreshUserData += OnRefreshUserData;
        NetworkingBase.Instance.OnUserImmortality += OnUserImmortality;
        NetworkingBase.Instance.OnChatMessage += OnChatMessage;
        NetworkingBase.Instance.OnFinalCoundownStart += OnFinalCoundownStart;
        NetworkingBase.Instance.OnFinalCoundownEnd += OnFinalCoundownEnd;
        NetworkingBase.Instance.OnGameEnd += OnGameEnd;

        // This runs after InitializeConnection has set playDebugMode, so the socket is opened here
        // only on the branch that had to add its own NetworkClient.
        PlayDebugMode();
    }



    private void OnDestroy()
    {
        // When the singleton is already gone there is nothing left to unsubscribe from, and
        // dereferencing it would throw.
        if (NetworkingBase.Instance == null)
            return;

        NetworkingBase.Instance.OnConnectedToGameServer -= OnConnectedToGameServer;
        NetworkingBase.Instance.OnDisconnectedFromGameServer -= OnDisconnectedFromGameServer;
        NetworkingBase.Instance.OnLoginResponse -= OnLoginResponse;
        NetworkingBase.Instance.OnJoinRoomResponse -= OnJoinRoomResponse;
        NetworkingBase.Instance.OnRoomIsReady -= OnRoomIsReady;
        NetworkingBase.Instance.OnSomeoneJoinRoom -= OnSomeoneJoinRoom;
        NetworkingBase.Instance.OnSomeoneLeaveRoom -= OnSomeoneLeaveRoom;
        NetworkingBase.Instance.OnSomeoneUpdate -= OnSomeoneUpdate;
        NetworkingBase.Instance.OnSomeoneUseAbility -= OnSomeoneUseAbility;
        NetworkingBase.Instance.OnSomeoneStopAbility -= OnSomeoneStopAbility;
        NetworkingBase.Instance.OnSomeoneSendAbilityAction -= OnSomeoneSendAbilityAction;
        NetworkingBase.Instance.OnSomeoneFinished -= OnSomeoneFinished;
        NetworkingBase.Instance.OnObstacleInteract -= OnObstacleInteract;
        NetworkingBase.Instance.OnPlayerDisqalified -= OnPlayerDisqalified;
        NetworkingBase.Instance.OnRefreshUserData -= OnRefreshUserData;
        NetworkingBase.Instance.OnUserImmortality -= OnUserImmortality;
        NetworkingBase.Instance.OnChatMessage -= OnChatMessage;
        NetworkingBase.Instance.OnFinalCoundownStart -= OnFinalCoundownStart;
        NetworkingBase.Instance.OnFinalCoundownEnd -= OnFinalCoundownEnd;
        NetworkingBase.Instance.OnGameEnd -= OnGameEnd;

    }
    // --------------------------------------------------
    //              Networking echoes
    // --------------------------------------------------
    private void OnRefreshUserData(Dictionary<byte, object> data)
    {

    }
    private void OnFinalCoundownStart(Dictionary<byte, object> data)
    {
        GameLogger.WriteLog("OnFinalCoundownStart");
        IngameUIManager.Instance.ShowFinalCountDown();
    }

    private void OnFinalCoundownEnd(Dictionary<byte, object> data)
    {
        GameLogger.WriteLog("OnFinalCoundownEnd");
        // If the local player has already finished, none of the three steps runs, which includes
        // hiding the countdown.
        if (!GameManager.Instance.isFinished)
        {
            GameManager.Instance.OnAllUsersAreFinished();
            NetworkingBase.Instance.SendFinishEvent();
            IngameUIManager.Instance.HideFinalCountDown();
        }
    }

    private void OnGameEnd(Dictionary<byte, object> data)
    {
        GameLogger.WriteLog("OnGameEnd");
        // The ids arrive as a list of boxed numbers, so each one goes through Convert.ToInt32 and
        // no direct cast is used.
        List<object> ids = data[SerializationKeys.EVERYBODY_FINISHED_INFO_PLAYERS_ID] as List<object>;
        List<int> idsList = ids.ConvertAll(Convert.ToInt32);
        List<PlayerInfo> playerInfo = new List<PlayerInfo>();
        // Ids with no entry in players are skipped and the order of the rest is kept. For example,
        // ids [3, 7, 5] with only 3 and 5 known give [info3, info5].
        for (int i = 0; i < idsList.Count; i++)
        {
            int id = idsList[i];
            if (players.ContainsKey(id))
            {
                playerInfo.Add(players[id].GetComponent<PlayerInfo>());
            }
        }
        GameManager.Instance.HandleAllUsersAreFinished(playerInfo);
    }

    private void OnUserImmortality(Dictionary<byte, object> data)
    {
        int UserId = Convert.ToInt32(data[SerializationKeys.USER_ID]);
        float time = Convert.ToSingle(data[SerializationKeys.IMMORTALITY_TIME]);
        // The effect is spawned at the character's position and parented to it so that it follows
        // the character. Destroy with a delay removes it after the given number of seconds.
        Transform targetTransform = GameManager.Instance.usersHandler.FindCharTransformWithId(UserId);
        GameObject instance = Instantiate(Resources.Load("Immortality"), targetTransform.position, Quaternion.identity) as GameObject;
        instance.transform.SetParent(targetTransform);
        Destroy(instance, time);

    }

    private void PlayDebugMode()
    {
        if (SettingsManager.Instance.roomSettings.playDebugMode)
        {
            NetworkingBase.Instance.InitializeSocket();
        }
    }

    private void InitializeConnection()
    {
        // A null instance means no networking object was carried into this scene. The code adds a
        // NetworkClient to the main camera and switches the room to debug mode, and that flag
        // later makes PlayDebugMode open the socket.
        if (NetworkingBase.Instance == null)
        {
            Camera.main.gameObject.AddComponent<NetworkClient>();
            SettingsManager.Instance.roomSettings.playDebugMode = true;
        }
        else
        {
            // An existing instance counts as already connected, so the login step starts at once
            // without waiting for a connection event.
            OnConnectedToGameServer();
            SettingsManager.Instance.roomSettings.playDebugMode = false;
        }
    }

    private void OnObstacleInteract(Dictionary<byte, object> parameters)
    {
        Dictionary<byte, object> data = parameters[SerializationKeys.OBSTACLE_DATA] as Dictionary<byte, object>;
        GameManager.Instance.obstacleHandler.RecieveInteractionEvent(data);
    }
    private void OnPlayerDisqalified(Dictionary<byte, object> parameters)
    {
        // The direct cast requires the value to be a boxed int. Other handlers use Convert for
        // this.
        int playerId = (int)parameters[SerializationKeys.PLAYER_ID];
        GameManager.Instance.DisqualifyPlayer(playerId);
    }

    private void OnConnectedToGameServer()
    {
        // The name the server returns in OnLoginResponse replaces this value.
        userName = PlayerInfoKeeper.userName;
        NetworkingBase.Instance.Login(userName);

    }

    private void OnDisconnectedFromGameServer()
    {
        GameLogger.WriteLog("Disconnection");
    }

    private void OnLoginResponse(Dictionary<byte, object> parameters)
    {
        userName = (string)parameters[SerializationKeys.USER_NAME];
        // The room settings pick exactly one of three ways to enter a room. Any other value sends
        // no room request.
        switch (SettingsManager.Instance.roomSettings.initType)
        {
            case RoomSettings.RoomInitializationType.JoinRandomRoom:
                NetworkingBase.Instance.JoinRandomOrCreateRoom();
                break;
            case RoomSettings.RoomInitializationType.CreateRoom:
                NetworkingBase.Instance.CreateRoom(SettingsManager.Instance.roomSettings.SerializeCreateRoom());
                break;
            case RoomSettings.RoomInitializationType.JoinRoom:
                NetworkingBase.Instance.JoinRoom(SettingsManager.Instance.roomSettings.SerializeJoinRoom());
                break;
        }

    }

    private void OnJoinRoomResponse(Dictionary<byte, object> parameters)
    {
        GameLogger.WriteLog("OnJoinRoomResponse");
        Dictionary<byte, object> data;
        // The room properties are handed to CreateNeutralCharacters below.
        data = parameters[SerializationKeys.ROOM_PROPERTIES] as Dictionary<byte, object>;

        List<object> roomKeyObj;
        roomKeyObj = parameters[SerializationKeys.ENCRYPTION_KEY] as List<object>;
        byte[] roomKey;
        roomKey = new byte[roomKeyObj.Count];

        // Each key element is narrowed with Convert.ToByte, which throws OverflowException for
        // values outside 0–255.
        for (int i = 0; i < roomKeyObj.Count; i++)
        {
            roomKey[i] = (Convert.ToByte(roomKeyObj[i]));
        }
        // The session key is installed before any character is created for this room.
        NetworkingBase.Instance.InitSessionKey(roomKey);

        int id;
        id = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        characterCreator.CreateMyCharacter(id, userName);
        characterCreator.CreateNeutralCharacters(data);

        GameMode gameMode;
        gameMode = SettingsManager.Instance.gameModeSettings.gameMod;
        // Only the BotEvent mode adds an extra bot. Every other mode does nothing more.
        switch (gameMode)
        {
            case GameMode.BotEvent:
                characterCreator.CreateSpecialBot(" Special");
                break;
            default:
                break;
        }
    }

    private void OnSomeoneJoinRoom(Dictionary<byte, object> parameters)
    {
        GameLogger.WriteLog("Someone join the room");
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        // A destroyed view left in the dictionary is removed first, so a user who rejoins gets a
        // new character and is not reported as a duplicate.
        if (players.ContainsKey(senderID) && players[senderID] == null)
        {
            players.Remove(senderID);
        }

        if (!players.ContainsKey(senderID))
        {
            characterCreator.CreateOtherCharacter(parameters);
        }
        else
        {
            // A live entry under the same id is kept. The duplicate is logged as an exception and
            // no character is created.
            Debug.LogException(new Exception("<color=red>PLAYER WITH THE SAME KEY ALLREADY EXSIST. KEY: " + senderID + "</color>"));
        }
    }

    private void OnSomeoneLeaveRoom(Dictionary<byte, object> parameters)
    {
        int id;
        id = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        // The leaderboard removal runs whether or not the id is in players.
        if (GameManager.Instance.usersHandler != null)
        {
            GameManager.Instance.usersHandler.RemovePlayer(id);
        }

        if (players.ContainsKey(id) && players[id] == null)
        {
            players.Remove(id);
        }

        // The view and its TransformView are disabled, not destroyed, so the GameObject stays in
        // the scene while the id is dropped from the lookup.
        if (players.ContainsKey(id))
        {
            players[id].GetComponent<TransformView>().enabled = false;
            players[id].enabled = false;
            players.Remove(id);
        }
    }

    private void OnSomeoneUpdate(Dictionary<byte, object> parameters)
    {
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        Dictionary<byte, object> data;
        data = parameters[SerializationKeys.VIEW_DATA] as Dictionary<byte, object>;

        // The sender must already be in players. A missing id makes the indexer throw
        // KeyNotFoundException, and then the leaderboard and ability fields below are not read.
        players[senderID].ReceiveData(data);

        // The leaderboard index and next ability are optional fields. Each one is applied only
        // when its key is present.
        if (parameters.ContainsKey(SerializationKeys.LEADERBOARD_INDEX))
        {
            int leaderboardIndex;
            leaderboardIndex = (int)parameters[SerializationKeys.LEADERBOARD_INDEX];
            GameManager.Instance.usersHandler.UpdateLeaderboard(senderID, leaderboardIndex);
        }
        if (parameters.ContainsKey(SerializationKeys.ABILITY_TO_USER_INDEX))
        {
            // Only the first leaderboard entry with a matching UserId is updated. FixedUpdate
            // later shows this value through the player's ability view.
            var nextAbility = (AbilityType)Convert.ToByte(parameters[SerializationKeys.ABILITY_TO_USER_INDEX]);
            foreach (var playerInfo in GameManager.Instance.usersHandler.usersLeaderBoard)
            {
                if (playerInfo.UserId == senderID)
                {
                    playerInfo.UsersNextAbility = nextAbility;
                    break;
                }
            }
        }

    }



    private void OnRoomIsReady(System.Collections.Generic.Dictionary<byte, object> eventData)
    {
        GameManager.Instance.HandleRoomReady();
    }

    private void OnSomeoneFinished(Dictionary<byte, object> parameters)
    {
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);
        PlayerInfo playerInfo = players[senderID].GetComponent<PlayerInfo>();
        GameManager.Instance.HandleUserFinished(playerInfo);
    }

    private void OnSomeoneUseAbility(Dictionary<byte, object> parameters)
    {
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        AbilityType abilityTypeID;
        abilityTypeID = (AbilityType)Convert.ToByte(parameters[SerializationKeys.ABILITY_TYPE_ID]);

        byte abilityListenerId;
        abilityListenerId = Convert.ToByte(parameters[SerializationKeys.ABILITY_ID]);

        object startParams=null;
        // The start parameters are optional, and a null is passed on when they are absent.
        if(parameters.ContainsKey(SerializationKeys.ABILITY_START_PARAMS))
        {
            startParams = parameters[SerializationKeys.ABILITY_START_PARAMS];
        }

        // The event goes to every AbilityView among the sender's listeners together with the
        // listener id. Matching the id is left to ReceiveStartEvent.
        for (int i = 0; i < players[senderID].listeners.Length; i++)
        {
            if (players[senderID].listeners[i] is AbilityView)
                (players[senderID].listeners[i] as AbilityView).ReceiveStartEvent(abilityTypeID, abilityListenerId, startParams);
        }
    }


    private void OnSomeoneSendAbilityAction(Dictionary<byte, object> parameters)
    {
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);
        int abilityListenerId = Convert.ToInt32(parameters[SerializationKeys.ABILITY_ID]);

        AbilityType abilityTypeID;
        abilityTypeID = (AbilityType)Convert.ToByte(parameters[SerializationKeys.ABILITY_TYPE_ID]);

        Dictionary<byte, object> actionParameters;
        actionParameters = parameters[SerializationKeys.ABILITY_PARAMETERS] as Dictionary<byte, object>;
        // The listener id is merged into the action parameters. Dictionary.Add throws
        // ArgumentException if that key is already in the payload, and a missing or non-dictionary
        // payload makes actionParameters null.
        actionParameters.Add(SerializationKeys.ABILITY_ID, abilityListenerId);

        for (int i = 0; i < players[senderID].listeners.Length; i++)
        {
            if (players[senderID].listeners[i] is AbilityView)
                (players[senderID].listeners[i] as AbilityView).ReceiveActionEvent(abilityTypeID, actionParameters);
        }
    }

    private void OnSomeoneStopAbility(Dictionary<byte, object> parameters)
    {
        int senderID;
        senderID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);

        int abilityListenerId = Convert.ToInt32(parameters[SerializationKeys.ABILITY_ID]);

        AbilityType abilityTypeID;
        abilityTypeID = (AbilityType)Convert.ToByte(parameters[SerializationKeys.ABILITY_TYPE_ID]);

        Dictionary<byte, object> actionParameters;
        actionParameters = parameters[SerializationKeys.ABILITY_PARAMETERS] as Dictionary<byte, object>;
        // The stop handler merges the listener id into the parameters the same way the action
        // handler does, so the same Add and null rules apply.
        actionParameters.Add(SerializationKeys.ABILITY_ID, abilityListenerId);

        for (int i = 0; i < players[senderID].listeners.Length; i++)
        {
            if (players[senderID].listeners[i] is AbilityView)
                (players[senderID].listeners[i] as AbilityView).ReceiveStopEvent(abilityTypeID, actionParameters);
        }
    }

    private void OnChatMessage(Dictionary<byte, object> parameters)
    {
        int userID = Convert.ToInt32(parameters[SerializationKeys.USER_ID]);
        string message = parameters[SerializationKeys.CHAT_MESSAGE].ToString();
        // Messages from users who are not on the leaderboard are dropped without notice.
        PlayerInfo player = GameManager.Instance.usersHandler.usersLeaderBoard.Find(user => user.UserId == userID);
        if (player == null)
            return;
        string userName = player.UserName;
        IngameUIManager.Instance.OnMessageReecieved(userName, message, userID);
    }

    void FixedUpdate()
    {
        foreach (var player in GameManager.Instance.usersHandler.usersLeaderBoard)
        {
            // The string is reset for each player, so every label gets only that player's name
            // followed by a newline.
            string username = string.Empty;
            if (player != null)
            {
                username = username + player.UserName + '\n';
                // Null leaderboard entries are skipped. Every other entry must carry a
                // NetworkView, because both its name label and its ability view are updated on
                // each physics step.
                player.GetComponent<NetworkView>().userNameText.text = username;
                player.GetComponent<NetworkView>().userAbilityView.SetNextAbility(player.UsersNextAbility);
            }

        }
    }
}
