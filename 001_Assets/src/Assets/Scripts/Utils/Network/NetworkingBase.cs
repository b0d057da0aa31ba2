#define USE_SERIALIZER_LIB

using System;
using System.Collections.Generic;
#pragma warning disable 0649   //Strip compiler warning of never assigned field or property, they are assigned by unity inspector
using UnityEngine;
#pragma warning restore 0649
using NetworkBase.Serialization;

#if USE_SERIALIZER_LIB
using ExitGames.Client.Photon;
#endif

public abstract class NetworkingBase : Singleton<NetworkingBase>
{
    protected const string LOCAL_CONNECTION_STRING   = "localhost:5055";
    protected const string AZURE_CONNECTION_STRING   = "203.0.113.10:5055";
    protected const string AMAZON_DEV_CONNECTION_STRING  = "game-test.infra.example:8080";
    protected const string AMAZON_PROD_CONNECTION_STRING = "game-prod.infra.example:8080";

    protected const string APP_NAME                  = "Play2StayRunner";

     // Connection

    public bool isConnected;

    [SerializeField]
    public ConnectionTypeEnum connectionType = ConnectionTypeEnum.ConnectToAzureProd;

    [SerializeField]
    protected float viewDataSendRate                           = 0.05f;
    protected float viewDataNextSendTime;

    [SerializeField]
    protected float echoSendRate                               = 1;
    protected float echoNextSendTime;

    protected bool isJoinedToRoom;


    #region EVENT_CALLBACKS
        #region CONNECTION_CALLBACKS
            // Connection callbacks
            public Action<Dictionary<byte, object>> OnViewDataSend;
            public Action                           OnConnectedToGameServer; 
            public Action                           OnDisconnectedFromGameServer; 
            public Action<Dictionary<byte, object>> OnLoginResponse; 
            public Action<Dictionary<byte, object>> OnJoinRoomResponse; 
            public Action<Dictionary<byte, object>> OnRoomIsReady; 
            public Action<Dictionary<byte, object>> OnRoomsList;
            public Action<Dictionary<byte, object>> OnSomeoneJoinRoom; 
            public Action<Dictionary<byte, object>> OnSomeoneLeaveRoom;
            public Action<Dictionary<byte, object>> OnFindRoomResponse;
            public Action<NetworkBase.ErrorCode>    OnErrorHandled;
        #endregion //CONNECTION_CALLBACKS

        // Serialization callbacks
        public Action<Dictionary<byte, object>> OnSomeoneUpdate;

        // Abilities
        public Action<Dictionary<byte, object>> OnSomeoneUseAbility;                    
        public Action<Dictionary<byte, object>> OnSomeoneSendAbilityAction;             
        public Action<Dictionary<byte, object>> OnSomeoneStopAbility;

        // Rush time
        public Action<Dictionary<byte, object>> OnBeginRushTime;
        public Action<Dictionary<byte, object>> OnStopRushTime;

        // Finish
        public Action<Dictionary<byte, object>> OnSomeoneFinished;

        public Action<Dictionary<byte, object>> OnObstacleInteract;
        public Action<Dictionary<byte, object>> OnPlayerDisqalified;
        public Action<Dictionary<byte, object>> OnFinalCoundownStart;
        public Action<Dictionary<byte, object>> OnFinalCoundownEnd;
        public Action<Dictionary<byte, object>> OnGameEnd;

        #region USER_DATA_CALLBACKS
            // User data operations
            public Action<Dictionary<byte, object>> OnRefreshUserData;
            public Action<Dictionary<byte, object>> OnRefreshNonConsumablePurchases;

            // Purchases
            public Action<Dictionary<byte, object>> OnInitPurchse;
            public Action<Dictionary<byte, object>> OnBeginPurchse;

            // Leaderboards
            public Action<Dictionary<byte, object>> OnCommonLeaderboard;
            public Action<Dictionary<byte, object>> OnFriendsLeaderboard;

        public Action<Dictionary<byte, object>> OnUserImmortality;
        #endregion //USER_DATA_CALLBACKS

        public Action<Dictionary<byte, object>> OnChatMessage;

        // Connection
        public Action                           OnEcho;
        public Action                           OnConnectionLost;

        // Transaction process
        public Action                           OnTransactionPauseStarted;

    #endregion //EVENT_CALLBACKS

    public NetworkView me;

    protected NetworkingBase() {}

    protected virtual void Awake()
    {
        Application.runInBackground = true;
    }

    public virtual void InitializeSocket()
    {
        isConnected = true;
    }

    public virtual void Connect(ConnectionTypeEnum connectionType)
    {
        this.connectionType = connectionType;
        InitializeSocket();
    }

    public virtual void SendConnect()
    {
    }

    public virtual void SendLogOut()
    {
    }

    public virtual void SendDisconnect()
    {
        isConnected = false;
    }

    public virtual void Login(string name)
    {
    }

    public virtual void JoinRandomOrCreateRoom()
    {
    }
    public virtual void JoinRoom(Dictionary<byte, object> roomData)
    {
    }

    public virtual void CreateRoom(Dictionary<byte, object> parameters)
    {
    }

    public virtual void GetRoomsList(string trackName)
    {
    }

    public virtual void LeaveRoom()
    {
    }

    public virtual void SendAbilityStart(AbilityType abilityType, byte abilityListenerId)
    {
    }

    public virtual void SendObstacleInteraction(Dictionary<byte, object> data)
    {
    }
    public virtual void SendPlayerDisqualified(int playerId)
    {
    }
    public virtual void SendAbilityAction(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
    }

    public virtual void SendAbilityStop(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
    }

    public virtual void SendCheckPointEvent()
    {
    }

    public virtual void SendChatMessage(string message)
    {
    }

    public virtual void SendImmortalityTimeEnd(float endTime)
    {

    }

    public virtual void SendFindRoom(List<string> mapsPool)
    {
    }

    public virtual void SendFinishEvent()
    {
    }

    protected virtual void SendViewData()
    {
    }

    protected virtual void SendEcho()
    {
    }

    public virtual void AttachFacebookIdToCurrentDevice(string facebookId)
    {

    }

    public virtual void DetachFacebookId()
    {

    }

    public virtual void ResetAccount()
    {
    }

    public virtual void SendRefreshCommonLeaderboard()
    {
    }

    public virtual void SendRefreshFriendsLeaderboard(List<string> friendsFacebookIDs)
    {
    }

    public virtual void BeginPurchase(PurchaseType purchseType, string SKU, int price)
    {
    }

    public virtual void EndPurchase(Dictionary<byte, object> purchaseData, byte[] purchseEncryptionKey)
    {
    }

    public virtual void SendStartTransactionPause()
    {
    }

    public virtual void RecieveSkinReward(string sku)
    {

    }

    public virtual void RecieveCoinsReward(int additionalCoins)
    {
    }

    protected virtual void OnApplicationQuit()
    {
        SendDisconnect();
    }

    public virtual void InitSessionKey(byte[] roomKey)
    {
    }

    public string GenerateMessageKey()
    {
        int id = 0;
        if (me != null)
            id = me.id;
        return "c" + id + ":" + DateTime.Now.ToString("HHmmssfff");
    }

    public virtual void Ping(string IP, int port, Action<double> callback)
    {
        
    }
}
