/*
 * Wraps a Photon UDP peer as the game's networking backend. Game actions become numbered custom
 * operations sent reliably, and server replies, events and status changes are routed to handler
 * methods and events of the base class. FixedUpdate pumps the peer with Service, which is where
 * those callbacks arrive, and then sends view data at a throttled rate. isJoinedToRoom and
 * viewDataNextSendTime are the shared state: the join response sets them, SendViewData reads and
 * advances them, and SendDisconnect clears the joined flag. PingCallback holds the state for one
 * socket ping and can report whether its byte buffer has any nonzero byte.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using ExitGames.Client.Photon;



public class PhotonServer : NetworkingBase, IPhotonPeerListener
{
    /// <summary>
    /// Created in Awake. Until then it is null, which the checks in InitializeSocket,
    /// SendDisconnect and FixedUpdate guard against; the send methods do not check.
    /// </summary>
    private PhotonPeer PhotonPeer;

    public PhotonServer()
    {

    }

    /// <summary>
    /// Reads the round-trip time that the peer keeps up to date while it is serviced.
    /// </summary>
    public int ping
    {
        get { return this.PhotonPeer.RoundTripTime; }
    }

    /// <summary>
    /// runInBackground keeps FixedUpdate, and so Service, running when the app loses focus; without
    /// it the connection would not be serviced and could hit the timeout. DisconnectTimeout is in
    /// milliseconds, so 30000 is 30 seconds.
    /// </summary>
    private void Awake()
    {
        Application.runInBackground = true;
        PhotonPeer = new PhotonPeer(this, ConnectionProtocol.Udp);
        this.PhotonPeer.DisconnectTimeout = 30000;
    }

    /// <summary>
    /// Does nothing when the peer is missing or connectionType matches neither case. The connect
    /// result arrives later through OnStatusChanged, not as a return value.
    /// </summary>
    public override void InitializeSocket()
    {
        if (this.PhotonPeer != null)
        {
            switch (this.connectionType)
            {
                case ConnectionTypeEnum.ConnectToLocalServer:
                    this.PhotonPeer.Connect(LOCAL_CONNECTION_STRING, APP_NAME);
                    break;
				case ConnectionTypeEnum.ConnectToAzureDev:
					this.PhotonPeer.Connect(AZURE_CONNECTION_STRING, APP_NAME);
                    break;
            }
        } 
    }

    public override void SendDisconnect()
    {
        if (this.PhotonPeer != null)
        {
            this.PhotonPeer.Disconnect();
        }

        // Cleared at once, so SendViewData stops sending before the disconnect status callback
        // arrives.
        this.isJoinedToRoom = false;
    }

    /// <summary>
    /// Operation 0 carries the name under key 1. Its reply is dispatched by case 0 in
    /// OnOperationResponse.
    /// </summary>
    public override void Login(string name)
    {
        byte operationCode = 0;
        var fields = new Dictionary<byte, object>();
        fields.Add(1, name);
        this.PhotonPeer.OpCustom(operationCode, fields, sendReliable: true);
    }

    /// <summary>
    /// Operation 1 carries the active scene name under key 4. A reply with code 1 is what marks the
    /// client as joined.
    /// </summary>
    public override void JoinRandomOrCreateRoom()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        Dictionary<byte, object> dictionary = new Dictionary<byte, object>()
        {
            {4, sceneName},
        };

        byte operationCode = 1;
        this.PhotonPeer.OpCustom(operationCode, dictionary, sendReliable: true);
    }

    /// <summary>
    /// Operation 3 is sent with an empty parameter table.
    /// </summary>
    public override void LeaveRoom()
    {
        byte operationCode = 3;
        var fields = new Dictionary<byte, object>();
        this.PhotonPeer.OpCustom(operationCode, fields, sendReliable: true);
    }

    /// <summary>
    /// Besides the ability type (key 8) and listener id (key 2), key 5 holds a nested table that
    /// maps the listener id to this player's TransformView data, so the start is sent with the
    /// player's current transform. `me` must carry a TransformView component.
    /// </summary>
    public override void SendAbilityStart(AbilityType abilityType, byte abilityListenerId)
    {
        var fields = new Dictionary<byte, object>();
        fields.Add(8, (byte)abilityType);
        fields.Add(2, abilityListenerId);

        var myTransformView = this.me.GetComponent<TransformView>();
        var transformData = new Dictionary<byte, object>()
        {
            { abilityListenerId, myTransformView.GetData() },
        };
        fields.Add(5, transformData);

        this.PhotonPeer.OpCustom(6, fields, sendReliable: true);
    }

    /// <summary>
    /// Wraps the caller's table under key 13 of operation 9.
    /// </summary>
    public override void SendObstacleInteraction(Dictionary<byte, object> data)
    {
        Dictionary<byte, object> dictionary = new Dictionary<byte, object>()
        {
            {13, data}
        };
        this.PhotonPeer.OpCustom(9, dictionary, sendReliable: true);
    }

    /// <summary>
    /// Operation 10 carries the player id under key 12.
    /// </summary>
    public override void SendPlayerDisqualified(int playerId)
    {
        Dictionary<byte, object> dictionary = new Dictionary<byte, object>()
        {
            {12, playerId}
        };
        this.PhotonPeer.OpCustom(10, dictionary, sendReliable: true);
    }

    /// <summary>
    /// Uses the same layout as SendAbilityStop (type 8, listener 2, parameters 9); only the
    /// operation code differs, 7 here and 8 there.
    /// </summary>
    public override void SendAbilityAction(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
        var fields = new Dictionary<byte, object>();
        fields.Add(8, (byte)abilityType);
        fields.Add(2, abilityListenerId);
        fields.Add(9, parameters);

        this.PhotonPeer.OpCustom(7, fields, sendReliable: true);
    }


    public override void SendAbilityStop(AbilityType abilityType, byte abilityListenerId, Dictionary<byte, object> parameters)
    {
        var fields = new Dictionary<byte, object>();
        fields.Add(8, (byte)abilityType);
        fields.Add(2, abilityListenerId);
        fields.Add(9, parameters);

        this.PhotonPeer.OpCustom(8, fields, sendReliable: true);
    }

    /// <summary>
    /// Operation 11 carries this player's id under key 0.
    /// </summary>
    public override void SendFinishEvent()
    {
        var fields = new Dictionary<byte, object>();
        fields.Add(0, me.id);
        this.PhotonPeer.OpCustom(11, fields, sendReliable: true);
    }


    #region IPhotonPeerListener

    /// <summary>
    /// Replies are told apart only by operation code. A code 4 reply is ignored without logging,
    /// and any other unlisted code is logged.
    /// </summary>
    public void OnOperationResponse(OperationResponse operationResponse)
    {
        switch (operationResponse.OperationCode)
        {
            case 0:
                this.OnLoginResponse(operationResponse.Parameters);
                break;

            case 1:
                this.OnJoinRoomResponse(operationResponse.Parameters);
                this.isJoinedToRoom = true;
                // Schedules the first view-data send one interval after joining. For example,
                // joining at 10.0 s with a rate of 0.1 gives a first send at or after 10.1 s.
                this.viewDataNextSendTime = Time.time + this.viewDataSendRate;
                break;

            case 4:
                break;

            default:
                GameLogger.WriteLog("Unknown OperationResponse:" + operationResponse.OperationCode);
                break;
        }
    }


    /// <summary>
    /// Events are dispatched by code 0–9 to handlers on the base class; the order of the cases has
    /// no effect on which one runs.
    /// </summary>
    public void OnEvent(EventData eventData)
    {
        switch (eventData.Code)
        {
            case 0:
                this.OnSomeoneJoinRoom(eventData.Parameters);
                break;

            case 1:
                this.OnSomeoneLeaveRoom(eventData.Parameters);
                break;

            case 2:
                this.OnSomeoneUpdate(eventData.Parameters);
                break;

            case 3:
                this.OnSomeoneUseAbility(eventData.Parameters);
                break;

            case 5:
                this.OnSomeoneStopAbility(eventData.Parameters);
                break;
            case 4:
                this.OnSomeoneSendAbilityAction(eventData.Parameters);
                break;

            case 6:
                this.OnRoomIsReady(eventData.Parameters);
                break;

            case 7:
                this.OnObstacleInteract(eventData.Parameters);
                break;

            case 8:
                this.OnPlayerDisqalified(eventData.Parameters);
                break;

            case 9:
                this.OnSomeoneFinished(eventData.Parameters);
                break;

            default:
                GameLogger.WriteLog("Unknown OperationResponse:" + eventData.Code);
                break;
        }
    }


    /// <summary>
    /// Only Connect sets isConnected and raises OnConnectedToGameServer, and only when that has
    /// subscribers. The five disconnect kinds each call OnDisconnectedFromGameServer before
    /// logging. The two encryption statuses are ignored.
    /// </summary>
    public void OnStatusChanged(StatusCode statusCode)
    {
        switch (statusCode)
        {
            case StatusCode.Connect:
                GameLogger.WriteLog("Connected to server!");
                this.isConnected = true;
                if (this.OnConnectedToGameServer != null)
                    this.OnConnectedToGameServer();
                break;

            case StatusCode.Disconnect:
                this.OnDisconnectedFromGameServer();
                GameLogger.WriteLog("Disconnected from server!");
                break;

            case StatusCode.TimeoutDisconnect:
                this.OnDisconnectedFromGameServer();
                GameLogger.WriteLog("TimeoutDisconnected from server!");
                break;

            case StatusCode.DisconnectByServer:
                this.OnDisconnectedFromGameServer();
                GameLogger.WriteLog("DisconnectedByServer from server!");
                break;

            case StatusCode.DisconnectByServerUserLimit:
                this.OnDisconnectedFromGameServer();
                GameLogger.WriteLog("DisconnectedByLimit from server!");
                break;

            case StatusCode.DisconnectByServerLogic:
                this.OnDisconnectedFromGameServer();
                GameLogger.WriteLog("DisconnectedByLogic from server!");
                break;

            case StatusCode.EncryptionEstablished:
                break;

            case StatusCode.EncryptionFailedToEstablish:
                break;

            default:
                GameLogger.WriteLog("Unknown status:" + statusCode.ToString());
                break;
        }
    }

    /// <summary>
    /// Logs every debug level alike, prefixed with the peer's current state.
    /// </summary>
    public void DebugReturn(DebugLevel level, string message)
    {
        GameLogger.WriteLog("PeerState: " + this.PhotonPeer.PeerState + " " + message);
    }

    #endregion

    /// <summary>
    /// Service first dispatches whatever callbacks have arrived. The view-data operation queued
    /// just after it is sent out by the next step's Service call.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.PhotonPeer != null)
        {
            this.PhotonPeer.Service();
        }

        this.SendViewData();
    }

    /// <summary>
    /// Sends at most once per viewDataSendRate and only while joined. Subscribers to OnViewDataSend
    /// fill the table; with none, an empty table is still sent as operation 5. The third argument
    /// is the reliability flag.
    /// </summary>
    protected override void SendViewData()
    {
        if (this.isJoinedToRoom && Time.time >= this.viewDataNextSendTime)
        {
            var transformsViewData = new Dictionary<byte, object>();

            if (this.OnViewDataSend != null)
                this.OnViewDataSend(transformsViewData);

            this.PhotonPeer.OpCustom(5, transformsViewData, true);

            // The next time is counted from now, not from the previous schedule, so with coarse
            // physics steps the real interval can stretch past the rate.
            this.viewDataNextSendTime = Time.time + this.viewDataSendRate;
        }
    }

    
}

/// <summary>
/// Holds the state for one socket ping: start time, measured result, completion callback, buffer
/// and socket.
/// </summary>
public class PingCallback
{
    public System.DateTime startTime;
    public double ping;
    public System.Action<double> callback;
    public byte[] bytes;
    public System.Net.Sockets.Socket socket;

    /// <summary>
    /// True when every byte is zero, and also when the array is empty. It scans the whole array
    /// without stopping early and throws if bytes is null.
    /// </summary>
    public bool isEmpty()
    {
        bool result = true;
        for (int i = 0; i < bytes.Length; i++)
        {
            if (bytes[i] > 0)
            {
                result = false;
            }
        }
        return result;
    }
}
