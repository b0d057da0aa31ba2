using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Client;
using NetworkBase;
using NetworkBase.Serialization;

public class NetworkClient : NetworkingBase, INetworkPeerListener
{
	public bool allow = false;

	private GameClient network = new GameClient();
    
    public NetworkClient()
    {
   
	}

    public override void InitializeSocket()
    {
        switch (connectionType)
        {
            case ConnectionTypeEnum.ConnectToLocalServer:
                network.InitializeSocket(this, "127.0.0.1", 8080, DataSerializationFlag.JSON);
            break;
            case ConnectionTypeEnum.ConnectToAzureDev:
                network.InitializeSocket(this, "203.0.113.10", 8080, DataSerializationFlag.JSON);
            break;
            case ConnectionTypeEnum.ConnectToAzureProd:
                network.InitializeSocket(this, "203.0.113.10", 6666, DataSerializationFlag.JSON);
            break;
            case ConnectionTypeEnum.FindServer:
                network.InitializeSocket(this, Singleton<SettingsManager>.Instance.serverListSettings.currentServerIP, Singleton<SettingsManager>.Instance.serverListSettings.currentServerPort, DataSerializationFlag.JSON);
            break;
        }
        SendConnect();
    }

    public override void SendConnect()
    {
        string messageKey = GenerateMessageKey();

        string deviceId = SystemInfo.deviceUniqueIdentifier;
        bool isBot = false;
        if (StartArgumentsHolder.isBot)
        {
            isBot = true;
            deviceId = StartArgumentsHolder.deviceId;
            PlayerInfoKeeper.userName = StartArgumentsHolder.botName;
        }

        var eventData = new Dictionary<byte, object> {{(byte)ParameterCode.MessageID, messageKey },{ (byte)ParameterCode.DeviceId, deviceId },{ (byte)ParameterCode.IsBot, isBot } };

        network.SendEvent(eventData, DataContentFlag.Connect, messageKey);
	}

    // Debug keys, in the editor and development builds only.
    void Update()
    {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
        if (Input.GetKeyDown(KeyCode.L))
        {
            SendFinishEvent();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            PlayerPrefs.DeleteAll();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            Singleton<NetworkingBase>.Instance.RecieveCoinsReward(UnityEngine.Random.Range(1, 100));
        }
#endif
    }

    public override void SendLogOut()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.LogOut, messageKey);

        network.ClearMessagesCache();

        network.ResetEncrytpionKey();

        isJoinedToRoom = false;
    }

    public override void SendDisconnect()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.Disconnect, messageKey);

        network.ClearMessagesCache();

        network.ResetEncrytpionKey();

        isJoinedToRoom = false;
        isConnected = false;
    }

    public override void Login(string name)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.UserName, name }, { (byte)ParameterCode.ModelID, PlayerInfoKeeper.avatarId }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.Login, messageKey);
	}

    public override void JoinRandomOrCreateRoom()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MaxPlayers, PlayerInfoKeeper.tutorial ? Singleton<SettingsManager>.Instance.roomSettings.maxPlayers : 1 }, {(byte)ParameterCode.RoomTrackName, Singleton<SettingsManager>.Instance.roomSettings.mapName } , { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.JoinRandomRoom, messageKey);
    }

    public override void CreateRoom(Dictionary<byte, object> parameters)
    {
        string messageKey = GenerateMessageKey();

        parameters.Add((byte)ParameterCode.MessageID, messageKey);

        network.SendEvent(parameters, DataContentFlag.CreateRoom, messageKey);
    }

    public override void JoinRoom(Dictionary<byte, object> roomData)
    {
        string messageKey = GenerateMessageKey();
        roomData.Add((byte)ParameterCode.MessageID, messageKey);

        network.SendEvent(roomData, DataContentFlag.JoinTheRoom, messageKey);
    }

    public override void GetRoomsList(string trackName)
    {
        string messageKey = GenerateMessageKey();

        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.RoomTrackName, trackName}, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.GetRoomsList, messageKey);
    }

    public override void SendFindRoom(List<string> mapsPool)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MapsPool, mapsPool }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.FindFreeRoom, messageKey);
	}

    public override void LeaveRoom()
    {
        string messageKey = GenerateMessageKey();
        network.SendEvent(new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey } }, DataContentFlag.LeaveRoom, messageKey);
	}

    public override void SendAbilityStart(AbilityType abilityType, byte abilityListenerId)
    {
        string messageKey = GenerateMessageKey();

        Dictionary<byte, object> eventData = new Dictionary<byte, object>();
        eventData.Add((byte)ParameterCode.AbilityType, (byte)abilityType);
        eventData.Add((byte)ParameterCode.ListenerID, abilityListenerId);

        Dictionary<byte, object> positionData = new Dictionary<byte, object>();
        positionData.Add(abilityListenerId, me.GetComponent<TransformView>().GetData());
        eventData.Add((byte)ParameterCode.TransformData, positionData);

        eventData.Add((byte)ParameterCode.UserID, me.id);
        eventData.Add((byte)ParameterCode.MessageID, messageKey);

        network.SendEvent(eventData, DataContentFlag.AbilityStartEvent, messageKey);
    }

    public override void SendAbilityAction(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.AbilityType, (byte)abilityType }, { (byte)ParameterCode.ListenerID, abilityListenerId }, { (byte)ParameterCode.AbilityData, parameters }, { (byte)ParameterCode.UserID, me.id }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.AbilityActionEvent, messageKey);
    }

    public override void SendImmortalityTimeEnd(float endTime)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.UserID, me.id }, { (byte)ParameterCode.AbilityData, endTime }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.UserImmortality, messageKey);
    }

    public override void SendAbilityStop(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
        string messageKey = GenerateMessageKey();
        Dictionary<byte, object> eventData = new Dictionary<byte, object> { { (byte)ParameterCode.AbilityType, (byte)abilityType }, { (byte)ParameterCode.ListenerID, abilityListenerId }, { (byte)ParameterCode.AbilityData, parameters }, { (byte)ParameterCode.UserID, me.id }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.AbilityEndEvent, messageKey);
    }

    public override void SendCheckPointEvent()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.RushTimeSeconds, Singleton<SettingsManager>.Instance.roomSettings.rushTimeSeconds }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.UserHitCheckPoint, messageKey);
    }

    public override void SendChatMessage(string message)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.UserID, me.id} ,{ (byte)ParameterCode.ChatMessage, message }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.ChatMessage, messageKey);
    }

    public override void SendObstacleInteraction(Dictionary<byte, object> data)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.ObstacleInteractData, data }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.ObstacleInteractEvent, messageKey);
    }

    public override void SendPlayerDisqualified(int playerId)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.PlayersDisqalification, playerId }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.PlayersDisqalificationEvent, messageKey);
    }

    public override void SendFinishEvent()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.UserID, me.id }, { (byte)ParameterCode.FinalCoundownSeconds, Singleton<SettingsManager>.Instance.roomSettings.finalCountdownSeconds }, { (byte)ParameterCode.PlayerTrackLenght, me.GetComponent<Character>().currentDistance }, { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.Finish, messageKey);
    }

    protected override void SendEcho()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.Echo, messageKey);
    }

    public override void InitSessionKey(byte[] roomKey)
    {
        network.InitSessionKey(roomKey);
    }

    public override void AttachFacebookIdToCurrentDevice(string facebookId)
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey }, { (byte)ParameterCode.FacebookID, facebookId } };

        network.SendEvent(eventData, DataContentFlag.AttachFacebookID, messageKey);
    }

    public override void DetachFacebookId()
    {
        string messageKey = GenerateMessageKey();
        var eventData = new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, messageKey } };

        network.SendEvent(eventData, DataContentFlag.DetachFacebookID, messageKey);
    }

    public override void ResetAccount()
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
			{ (byte)ParameterCode.MessageID, key }
		};

        network.SendEvent(eventData, DataContentFlag.ResetAccount, key);
    }

    public override void SendRefreshCommonLeaderboard()
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key }
        };

        network.SendEvent(eventData, DataContentFlag.CommonLeaderboard, key);
    }

    public override void SendRefreshFriendsLeaderboard(List<string> friendsFacebookIDs)
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key },
            { (byte)ParameterCode.FriendsList, friendsFacebookIDs }
        };

        network.SendEvent(eventData, DataContentFlag.FriendsLeaderboard, key);
    }

    #region Purchases

    public override void BeginPurchase(PurchaseType purchseType, string SKU, int price)
    {
        Dictionary<byte, object> purchaseRequest = new Dictionary<byte, object>();
        purchaseRequest.Add((byte)ParameterCode.PurchaseType, (int)purchseType);
        purchaseRequest.Add((byte)ParameterCode.SKU, SKU);

        string key = GenerateMessageKey();

        if (OnInitPurchse != null)
        {
            OnInitPurchse(purchaseRequest);
        }

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key }
        };

        network.SendEvent(eventData, DataContentFlag.BeginPurchase, key);
    }

    public override void RecieveCoinsReward(int additionalCoins)
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key },
            { (byte)ParameterCode.Coins, additionalCoins },
        };

        network.SendEvent(eventData, DataContentFlag.AddCoins, key);
    }

    public override void RecieveSkinReward(string sku)
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key },
            { (byte)ParameterCode.ModelID, sku },
        };

        network.SendEvent(eventData, DataContentFlag.AddSkin, key);
    }

    public override void EndPurchase(Dictionary<byte, object> purchaseData, byte[] purchseEncryptionKey)
    {
        string key = GenerateMessageKey();


        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key },
            { (byte)ParameterCode.PurchaseValue, DataHandler.SerializePurchaseData(purchaseData, purchseEncryptionKey) },
        };

        network.SendEvent(eventData, DataContentFlag.EndPurchase, key);
    }

    public override void SendStartTransactionPause()
    {
        string key = GenerateMessageKey();

        var eventData = new Dictionary<byte, object>() {
            { (byte)ParameterCode.MessageID, key },
        };

        network.SendEvent(eventData, DataContentFlag.TransactionPauseStarted, key);
    }

    #endregion

    void FixedUpdate()
    {
        network.Proceed();
        SendViewData();

        if (isJoinedToRoom && Singleton<GameManager>.Instance.CheckDisconnectionByTimeOut())
        {
            Debug.Log("Disconnected.");
            if (OnConnectionLost != null)
            {
                OnConnectionLost();
            }
            this.isJoinedToRoom = false;
            this.isConnected = false;

            network.ClearMessagesCache();

            network.ResetEncrytpionKey();
        }

        if (this.isConnected && echoNextSendTime < Time.time)
        {
            SendEcho();
            echoNextSendTime = Time.time + echoSendRate;
        }
    }

	protected override void SendViewData()
	{
        if (this.isJoinedToRoom && Time.time >= viewDataNextSendTime )
        {
            var message = new Dictionary<byte, object>();

            if (OnViewDataSend != null)
            {
                OnViewDataSend(message);
            }
            message.Add((byte)ParameterCode.UserID, me.id);

            network.SendData(message, DataContentFlag.UserData);
            message = null;
            viewDataNextSendTime = Time.time + viewDataSendRate;
        }
    }

    public void OnEventReceived(object data, NetworkBase.Serialization.DataContentFlag dataContentFlag)
    {
        Dictionary<byte, object> message = data as Dictionary<byte, object>;

        switch (dataContentFlag)
        {
            // Room
            case DataContentFlag.JoinTheRoom:
                {
                    OnSomeoneJoinRoom(message);
                    Singleton<GameManager>.Instance.SetLastReceiveTime();
                    break;
                }
			case DataContentFlag.FindFreeRoom:
				{
					OnFindRoomResponse(message);
					break;
				}
			case DataContentFlag.LeaveRoom:
				{
					OnSomeoneLeaveRoom(message);
					break;
                }
            // Ability
            case DataContentFlag.AbilityStartEvent:
                {
                    OnSomeoneUseAbility(message);
                    break;
                }
            case DataContentFlag.AbilityEndEvent:
                {
                    OnSomeoneStopAbility(message);
                    break;
                }
            case DataContentFlag.AbilityActionEvent:
                {
                    OnSomeoneSendAbilityAction(message);
                    break;
                }
            //Room
            case DataContentFlag.RoomIsReady:
                {
                    OnRoomIsReady(message);
                    Singleton<GameManager>.Instance.SetLastReceiveTime();
                    break;
                }
            case DataContentFlag.GetRoomsList:
                {
                    OnRoomsList(message);
                    break;
                }
            // Player
            case DataContentFlag.PlayersDisqalificationEvent:      
                {
                    OnPlayerDisqalified(message);

                    break;
                }
            case DataContentFlag.Finish:
                {
                    OnSomeoneFinished(message);
                    break;
                }
            case DataContentFlag.StartRushTime:
                {
                    OnBeginRushTime(message);
                    break;
                }
            case DataContentFlag.StopRushTime:
                {
                    OnStopRushTime(message);
                    break;
                }
            case DataContentFlag.ChatMessage:
                {
                    OnChatMessage(message);
                    break;
                }
            case DataContentFlag.ObstacleInteractEvent:
                {
                    OnObstacleInteract(message);
                    break;
                }
            case DataContentFlag.UserImmortality:
                {
                    OnUserImmortality(message);
                    break;
                }
            case DataContentFlag.StartFinalCountdown:
                {
                    OnFinalCoundownStart(message);
                    break;
                }
            case DataContentFlag.EndFinalCountdown:
                {
                    OnFinalCoundownEnd(message);
                    break;
                }
            case DataContentFlag.EndOfGame:
                {
                    OnGameEnd(message);
                    break;
                }
            //Purchases
            case DataContentFlag.TransactionPauseStarted:
                {
                    if (OnTransactionPauseStarted != null)
                    {
                        OnTransactionPauseStarted();
                    }
                    break;
                }
            case DataContentFlag.ServerRejectTransaction:
                {
                    Singleton<SettingsManager>.Instance.roomSettings.mapName = message[((byte)ParameterCode.RoomTrackName)].ToString();
                    Singleton<SettingsManager>.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.JoinRoom;
                    Application.LoadLevel(Singleton<SettingsManager>.Instance.roomSettings.mapName);
                    break;
                }
            case DataContentFlag.Echo:
                {
                    if (OnEcho != null)
                    {
                        OnEcho();
                    }
                    break;
                }
            default:
                {
                    GameLogger.WriteLog("Unknown OperationResponse:" + dataContentFlag);
                    break;
                }
        }
    }

	public void OnDataReceived(object data, NetworkBase.Serialization.DataContentFlag dataContentFlag)
    {
		Dictionary<byte, object> message = data as Dictionary<byte, object>;

        if (Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.SetLastReceiveTime();
        }

        if (!isJoinedToRoom)
        {
            return;
        }

        if (dataContentFlag == DataContentFlag.UserData)
        {
            OnSomeoneUpdate(message);
        }
        else
        {
			GameLogger.WriteLog("Unknown OperationResponse:" + dataContentFlag);
		}
	}

	public void OnErrorReceived(object data, NetworkBase.Serialization.DataContentFlag dataContentFlag)
	{
        ErrorCode errorCode = (ErrorCode)Convert.ToByte(data);
        if (OnErrorHandled != null)
        {
            OnErrorHandled(errorCode);
        }

        switch (errorCode)
        {
            case ErrorCode.ClientIsNotExistOnServerSide:
                {
                    GameLogger.WriteLog("<color=red>Error: Client is not exist on server side. Try to restart the game.</color>");
                    SendDisconnect();
                    break;
                }
            case ErrorCode.RoomIsNotExistOrWasDispiosed:
                {
                    GameLogger.WriteLog("<color=red>Error: Room is not exist or was disposed. Try to restart the game.</color>");
                    SendDisconnect();
                    break;
                }
            case ErrorCode.DisconnectedByGameTimeout:
                {
                    GameLogger.WriteLog("<color=red>Error: Disconnected by GAME timeout.</color>");
                    break;
                }
            case ErrorCode.DisconnectedByIdleTimeout:
                {
                    GameLogger.WriteLog("<color=red>Error: Disconnected by IDLE timeout.</color>");
                    break;
                }
            case ErrorCode.None:
                {
                    GameLogger.WriteLog("<color=red>Error: None.</color>");
                    break;
                }
        }

        this.isJoinedToRoom = false;
        this.isConnected = false;
    }

    public void OnWarningReceived(object data, DataContentFlag dataContentFlag)
    {
        GameLogger.WriteLog("OnWarningReceived: " + dataContentFlag);
    }

    public void OnServiceMessageReceived(object data, DataContentFlag dataContentFlag)
    {
        GameLogger.WriteLog("OnEventReceived: " + dataContentFlag);

        Dictionary<byte, object> message = data as Dictionary<byte, object>;
        switch (dataContentFlag)
        {
            // === System ====
            case DataContentFlag.Connect:
                {
                    if (OnConnectedToGameServer != null)
                    {
                        OnConnectedToGameServer();
                    }
                    this.isConnected = true;

                    break;
                }
            case DataContentFlag.Login:
                {
                    OnLoginResponse(message);
                    break;
                }
            case DataContentFlag.RefreshUserData:
                {
                    if (OnRefreshUserData != null)
                    {
                        OnRefreshUserData(message);
                    }
                    break;
                }
            case DataContentFlag.CommonLeaderboard:
                {
                    if (OnCommonLeaderboard != null)
                    {
                        OnCommonLeaderboard(message);
                    }
                    break;
                }
            case DataContentFlag.FriendsLeaderboard:
                {
                    if (OnFriendsLeaderboard != null)
                    {
                        OnFriendsLeaderboard(message);
                    }
                    break;
                }
            case DataContentFlag.InitPurchase:
                {
                    if ( OnBeginPurchse != null )
                    {
                        OnBeginPurchse(message);
                    }
                    break;
                }
            case DataContentFlag.RefreshNonConsumablePurchases:
                {
                    if (OnRefreshNonConsumablePurchases != null)
                    {
                        OnRefreshNonConsumablePurchases(message);
                    }
                    break;
                }
            //Rooms
            case DataContentFlag.CreateOrJoinRoom:
                {
                    OnJoinRoomResponse(message);
                    this.isJoinedToRoom = true;
                    viewDataNextSendTime = Time.time + viewDataSendRate;
                    break;
                }
            default:
                {
                    GameLogger.WriteLog("Unknown OperationResponse:" + dataContentFlag);
                    break;
                }
        }
    }

	public override void Ping(string IP, int port, System.Action<double> callback)
	{
		PingCallback state = new PingCallback();
		state.callback = callback;
		state.startTime = System.DateTime.Now;

		try
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			state.socket = socket;
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(IP), port);
			socket.Connect(endPoint);
			socket.ReceiveTimeout = 500;
			socket.SendTimeout = 500;
			socket.BeginSendTo(new byte[0], 0, 0, SocketFlags.None, endPoint, null, null);
			byte[] bytes = new byte[16];
			EndPoint remote = new IPEndPoint(IPAddress.Parse(IP), port);
			state.bytes = bytes;
			IAsyncResult receive = socket.BeginReceiveFrom(bytes, 0, bytes.Length, SocketFlags.None, ref remote, ReceiveCallback, state);
			// The receive time-out holds for blocking receives only: closing the socket ends this one (ReceiveCallback).
			System.Threading.ThreadPool.RegisterWaitForSingleObject(receive.AsyncWaitHandle, (waitState, timedOut) => { if (timedOut) socket.Close(); }, null, socket.ReceiveTimeout, true);
		}
		catch
		{
			if (state.socket != null)
				state.socket.Close();
			state.ping = -1;
			state.callback(state.ping);
		}
	}

	public void ReceiveCallback(IAsyncResult result)
	{
		PingCallback state = (PingCallback)result.AsyncState;
		state.ping = (System.DateTime.Now - state.startTime).TotalMilliseconds;
		try
		{
			EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
			state.socket.EndReceiveFrom(result, ref remote);
		}
		catch
		{
			// Closed at the time-out or refused: nothing was received, the bytes stay empty.
		}
		state.socket.Close();
		if (state.isEmpty())
		{
			state.ping = -1;
		}
		state.callback(state.ping);
	}
}
