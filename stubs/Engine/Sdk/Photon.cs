// Stand-in for the Photon client SDK, written for Play2StayRunner.
// Nothing goes over the network: a peer connected to a loopback address talks to PhotonRoom, a small in-process
// server shared by all peers of the process. Requests use the keys Photon.cs sends (the old ParameterCode order);
// answers and relayed events carry the keys the game's handlers read (the current NetworkBase.ParameterCode order).
using System;
using System.Collections.Generic;
using System.Net;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }

    public enum DebugLevel : byte
    {
        ERROR = 1
    }

    public enum StatusCode
    {
        Connect,
        Disconnect,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
        EncryptionEstablished,
        EncryptionFailedToEstablish
    }

    public enum PeerStateValue : byte
    {
        Disconnected,
        Connecting,
        Connected
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public class PhotonPeer
    {
        private readonly IPhotonPeerListener listener;
        private readonly List<Action> incoming = new List<Action>();
        internal string userName;
        internal PhotonRoom room;
        internal byte userId;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        public PeerStateValue PeerState { get; private set; }

        public int DisconnectTimeout { get; set; }

        // Everything stays in the process, so a round trip takes no measurable time.
        public int RoundTripTime
        {
            get { return 0; }
        }

        public bool Connect(string serverAddress, string applicationName)
        {
            string host = serverAddress.Split(':')[0];
            IPAddress address;
            bool loopback = host == "localhost" || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            PeerState = PeerStateValue.Connecting;
            Enqueue(() =>
            {
                PeerState = loopback ? PeerStateValue.Connected : PeerStateValue.Disconnected;
                listener.OnStatusChanged(loopback ? StatusCode.Connect : StatusCode.TimeoutDisconnect);
            });
            return true;
        }

        public void Disconnect()
        {
            if (PeerState == PeerStateValue.Disconnected)
                return;
            PhotonRoom.Leave(this);
            PeerState = PeerStateValue.Disconnected;
            Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (PeerState != PeerStateValue.Connected)
            {
                listener.DebugReturn(DebugLevel.ERROR, "OpCustom " + customOpCode + " while not connected");
                return false;
            }
            PhotonRoom.Receive(this, customOpCode, customOpParameters);
            return true;
        }

        // Delivers what arrived before this call; answers to requests sent from inside the callbacks wait for the next call.
        public void Service()
        {
            PhotonRoom.Wait(this);
            Action[] due;
            lock (incoming)
            {
                due = incoming.ToArray();
                incoming.Clear();
            }
            foreach (var action in due)
                action();
        }

        internal void Respond(byte operationCode, Dictionary<byte, object> parameters)
        {
            Enqueue(() => listener.OnOperationResponse(new OperationResponse { OperationCode = operationCode, Parameters = parameters }));
        }

        internal void Raise(byte code, Dictionary<byte, object> parameters)
        {
            Enqueue(() => listener.OnEvent(new EventData { Code = code, Parameters = parameters }));
        }

        private void Enqueue(Action action)
        {
            lock (incoming)
                incoming.Add(action);
        }
    }

    // The in-process game room: keeps its members and relays between them.
    public class PhotonRoom
    {
        // The room reports ready (event 6) and takes nobody else when it has Size members, or with the members it has
        // when WaitTime seconds of game time have passed since it opened.
        private const int Size = 2;
        private const float WaitTime = 3;

        // Keys of the current NetworkBase.ParameterCode order used in answers.
        private const byte UserID = 0, UserName = 1, RoomTrackName = 6, UserList = 13, AbilityData = 15, Token = 21, ModelID = 23;

        private static readonly List<PhotonRoom> rooms = new List<PhotonRoom>();
        private static readonly Random random = new Random();

        private readonly List<PhotonPeer> members = new List<PhotonPeer>();
        private readonly List<object> key = new List<object>();
        private string track;
        private float opened;
        private bool ready;

        internal static void Receive(PhotonPeer peer, byte operationCode, Dictionary<byte, object> request)
        {
            // View data (5) is built with the game's SerializationKeys and is relayed as it is.
            var parameters = operationCode == 5 ? Copy(request) : Renumber(request);
            lock (rooms)
            {
                PhotonRoom room = peer.room;
                switch (operationCode)
                {
                    case 0:
                        peer.userName = (string)parameters[UserName];
                        peer.Respond(0, new Dictionary<byte, object> { { UserName, peer.userName } });
                        break;
                    case 1:
                        Join(peer, Convert.ToString(parameters[RoomTrackName]));
                        break;
                    case 3:
                        Leave(peer);
                        break;
                    case 5:
                        room?.Relay(peer, 2, parameters);
                        break;
                    case 6:
                    case 7:
                    case 8:
                        room?.Relay(peer, (byte)(operationCode - 3), parameters);
                        break;
                    case 9:
                    case 10:
                    case 11:
                        room?.Relay(peer, (byte)(operationCode - 2), parameters);
                        break;
                }
            }
        }

        internal static void Leave(PhotonPeer peer)
        {
            lock (rooms)
            {
                PhotonRoom room = peer.room;
                if (room == null)
                    return;
                room.members.Remove(peer);
                peer.room = null;
                room.Relay(peer, 1, new Dictionary<byte, object>());
                if (room.members.Count == 0)
                    rooms.Remove(room);
            }
        }

        // Called as a member is serviced: the room whose wait is over gets ready.
        internal static void Wait(PhotonPeer peer)
        {
            lock (rooms)
            {
                PhotonRoom room = peer.room;
                if (room != null && !room.ready && UnityEngine.Time.time >= room.opened + WaitTime)
                    room.Ready();
            }
        }

        private static void Join(PhotonPeer peer, string track)
        {
            Leave(peer);
            PhotonRoom room = rooms.Find(r => r.track == track && !r.ready);
            if (room == null)
            {
                room = new PhotonRoom { track = track, opened = UnityEngine.Time.time };
                var bytes = new byte[16];
                random.NextBytes(bytes);
                foreach (byte b in bytes)
                    room.key.Add(b);
                rooms.Add(room);
            }

            byte id = 1;
            while (room.members.Exists(m => m.userId == id))
                id++;
            var others = new Dictionary<byte, object>();
            foreach (var member in room.members)
                others.Add(member.userId, new Dictionary<byte, object>
                {
                    { UserName, member.userName }, { ModelID, 0 }, { AbilityData, new Dictionary<byte, object>() }
                });
            peer.userId = id;
            peer.room = room;
            room.members.Add(peer);
            peer.Respond(1, new Dictionary<byte, object> { { UserID, (int)id }, { UserList, others }, { Token, new List<object>(room.key) } });
            room.Relay(peer, 0, new Dictionary<byte, object> { { UserName, peer.userName }, { ModelID, 0 } });

            if (room.members.Count >= Size)
                room.Ready();
        }

        private void Ready()
        {
            ready = true;
            foreach (var member in members)
                member.Raise(6, new Dictionary<byte, object>());
        }

        // Sends an event to every member but the sender, stamped with the sender's id; each gets its own copy.
        private void Relay(PhotonPeer sender, byte code, Dictionary<byte, object> parameters)
        {
            parameters[UserID] = (int)sender.userId;
            foreach (var member in members)
                if (member != sender)
                    member.Raise(code, Copy(parameters));
        }

        // Old order: UserID, UserName, ListenerID, DeviceId, RoomTrackName, then TransformData...; the current
        // order inserts CurrentPlayers/MaxPlayers before RoomTrackName and four room members after it.
        private static Dictionary<byte, object> Renumber(Dictionary<byte, object> request)
        {
            var result = new Dictionary<byte, object>();
            foreach (var pair in request)
                result.Add(pair.Key < 4 ? pair.Key : pair.Key == 4 ? (byte)6 : (byte)(pair.Key + 6), CopyValue(pair.Value));
            return result;
        }

        private static Dictionary<byte, object> Copy(Dictionary<byte, object> parameters)
        {
            var result = new Dictionary<byte, object>();
            foreach (var pair in parameters)
                result.Add(pair.Key, CopyValue(pair.Value));
            return result;
        }

        // Values reach the handlers in the shapes they read from a wire (as NetworkBase's JSON codec gives them):
        // arrays and lists as List<object>, whole numbers and enums as Int32, other numbers as double.
        private static object CopyValue(object value)
        {
            var dictionary = value as Dictionary<byte, object>;
            if (dictionary != null)
                return Copy(dictionary);
            if (value == null || value is string || value is bool || value is long)
                return value;
            var list = value as System.Collections.IEnumerable;
            if (list != null)
            {
                var result = new List<object>();
                foreach (object item in list)
                    result.Add(CopyValue(item));
                return result;
            }
            if (value is float || value is double)
            {
                double number = Convert.ToDouble(value);
                return number == Math.Floor(number) && Math.Abs(number) < int.MaxValue ? (object)(int)number : number;
            }
            return Convert.ToInt32(value);
        }
    }
}
