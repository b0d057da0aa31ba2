// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;

    public class Room
    {
        public int id;
        public string map;
        public int maxPlayers;
        public string name;
        public string password;
        public byte[] key = RandomNumberGenerator.GetBytes(16);
        public List<ServerPeer> members = new List<ServerPeer>();
        public int nextMemberId = 1;
        public bool isReady;
        public bool isOver;
        public int finishedCount;
        public bool isCountdownOver;
        public DateTime countdownEnd;
        public bool isRushTime;
        public DateTime rushTimeEnd;

        public bool IsOpen
        {
            get { return !isReady && members.Count < maxPlayers; }
        }
    }

    // The player's place in its room and its race.
    public partial class ServerPeer
    {
        public Room room;
        public int memberId;
        public double distance;
        public List<object> lastPosition;
        public int finishOrder;
        public bool isLateFinish;
        public int reportedDistance;
        public bool isDisqualified;
    }

    public partial class Server
    {
        // Places 1, 2, 3, ...; the last value for every place after. A player who was disqualified or finished only at the
        // end of the final countdown gets nothing (the client's FinishPanel shows 0 for them too).
        public static readonly int[] ScoreRewards = { 10, 7, 5, 3, 2, 1 };
        public static readonly int[] CoinsRewards = { 100, 70, 50, 30, 20, 10 };

        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();

        private void JoinRandomOrCreateRoom(ServerPeer peer, Dictionary<byte, object> message)
        {
            int maxPlayers = Convert.ToInt32(message[(byte)ParameterCode.MaxPlayers]);
            string map = Convert.ToString(message[(byte)ParameterCode.RoomTrackName]);
            Room room = rooms.Values.FirstOrDefault(r => r.IsOpen && r.map == map && r.maxPlayers == maxPlayers && r.password == "");
            if (room == null)
                room = CreateRoom(map, maxPlayers, "", "");
            JoinRoom(peer, room);
        }

        private Room CreateRoom(string map, int maxPlayers, string name, string password)
        {
            // Room ids are byte keys of the rooms list, where 21 and 26 are taken by the envelope.
            int id = Enumerable.Range(1, 255).First(i => i != 21 && i != 26 && !rooms.ContainsKey(i));
            Room room = new Room() { id = id, map = map, maxPlayers = Math.Max(maxPlayers, 1), name = name, password = password };
            rooms.Add(id, room);
            return room;
        }

        private void JoinRoom(ServerPeer peer, Room room)
        {
            LeaveRoom(peer);
            // ActiveAbilities (15) stays empty: the client reads it `as int[]`, which no JSON array becomes.
            Dictionary<byte, object> members = new Dictionary<byte, object>();
            foreach (ServerPeer member in room.members)
            {
                members.Add((byte)member.memberId, new Dictionary<byte, object>
                {
                    { (byte)ParameterCode.UserName, member.account.userName }, { (byte)ParameterCode.ModelID, member.account.modelId },
                    { (byte)ParameterCode.AbilityData, new Dictionary<byte, object>() },
                });
            }
            peer.room = room;
            peer.memberId = room.nextMemberId++;
            peer.distance = 0;
            peer.lastPosition = null;
            peer.finishOrder = -1;
            peer.isLateFinish = false;
            peer.isDisqualified = false;
            peer.SendService(DataContentFlag.CreateOrJoinRoom, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserID, peer.memberId }, { (byte)ParameterCode.UserList, members }, { (byte)ParameterCode.Token, room.key },
            });
            peer.InitSessionKey(room.key);
            SendToRoom(room, peer, DataContentFlag.JoinTheRoom, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserID, peer.memberId }, { (byte)ParameterCode.UserName, peer.account.userName }, { (byte)ParameterCode.ModelID, peer.account.modelId },
            });
            room.members.Add(peer);
            if (room.members.Count == room.maxPlayers)
            {
                room.isReady = true;
                SendToRoom(room, null, DataContentFlag.RoomIsReady, new Dictionary<byte, object>());
            }
        }

        private void LeaveRoom(ServerPeer peer)
        {
            Room room = peer.room;
            if (room == null)
                return;
            room.members.Remove(peer);
            peer.room = null;
            SendToRoom(room, null, DataContentFlag.LeaveRoom, new Dictionary<byte, object> { { (byte)ParameterCode.UserID, peer.memberId } });
            if (room.members.Count == 0 && !room.isOver)
                rooms.Remove(room.id);
            else
                CheckEndOfGame(room);
        }

        // Rooms of the map that can still be joined: {roomId: {4 current, 5 max, 7 password, 8 name}}; a datagram is 1 KB.
        private void SendRoomsList(ServerPeer peer, Dictionary<byte, object> message)
        {
            string map = Convert.ToString(message[(byte)ParameterCode.RoomTrackName]);
            Dictionary<byte, object> list = new Dictionary<byte, object>();
            foreach (Room room in rooms.Values.Where(r => r.IsOpen && r.map == map).Take(10))
            {
                list.Add((byte)room.id, new Dictionary<byte, object>
                {
                    { (byte)ParameterCode.CurrentPlayers, room.members.Count }, { (byte)ParameterCode.MaxPlayers, room.maxPlayers },
                    { (byte)ParameterCode.RoomPassword, room.password }, { (byte)ParameterCode.RoomName, room.name },
                });
            }
            peer.SendEvent(DataContentFlag.GetRoomsList, list);
        }

        private void FindRoom(ServerPeer peer, Dictionary<byte, object> message)
        {
            List<string> maps = (message[(byte)ParameterCode.MapsPool] as List<object>).ConvertAll(Convert.ToString);
            Room room = rooms.Values.FirstOrDefault(r => r.IsOpen && r.password == "" && maps.Contains(r.map));
            Dictionary<byte, object> answer = new Dictionary<byte, object>();
            if (room != null)
            {
                answer.Add((byte)ParameterCode.RoomTrackName, room.map);
                answer.Add((byte)ParameterCode.RoomId, room.id);
            }
            peer.SendEvent(DataContentFlag.FindFreeRoom, answer);
        }

        private static void SendToRoom(Room room, ServerPeer except, DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            foreach (ServerPeer member in room.members)
            {
                if (member != except)
                    member.SendEvent(dataContentFlag, message);
            }
        }

        // View data goes to the others with the sender's id and its place in the race: finishers in finishing order, then
        // the rest by the distance their TransformView (the first listener shaped [position[3], rotation[4]]) has covered.
        private void RelayViewData(ServerPeer peer, Dictionary<byte, object> message)
        {
            Room room = peer.room;
            Dictionary<byte, object> viewData = message[(byte)ParameterCode.ListenerData] as Dictionary<byte, object>;
            foreach (object listenerData in viewData.Values)
            {
                List<object> transform = listenerData as List<object>;
                List<object> position = transform != null && transform.Count > 0 ? transform[0] as List<object> : null;
                if (position != null && position.Count == 3)
                {
                    if (peer.lastPosition != null)
                        peer.distance += Math.Sqrt(Enumerable.Range(0, 3).Sum(i => Math.Pow(Convert.ToDouble(position[i]) - Convert.ToDouble(peer.lastPosition[i]), 2)));
                    peer.lastPosition = position;
                    break;
                }
            }
            int place = room.members.OrderBy(m => m.isDisqualified).ThenBy(m => m.finishOrder < 0 ? int.MaxValue : m.finishOrder)
                .ThenByDescending(m => m.distance).ToList().IndexOf(peer);
            Dictionary<byte, object> relay = new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserID, peer.memberId }, { (byte)ParameterCode.ListenerData, viewData }, { (byte)ParameterCode.PlayerTrackLenght, place },
            };
            foreach (ServerPeer member in room.members)
            {
                if (member != peer)
                    member.SendData(DataContentFlag.UserData, relay);
            }
            // Alone in the room, the player still needs in-room traffic for its receive time-out; no listener matches {}.
            if (room.members.Count == 1)
                peer.SendData(DataContentFlag.UserData, new Dictionary<byte, object> { { (byte)ParameterCode.UserID, peer.memberId }, { (byte)ParameterCode.ListenerData, new Dictionary<byte, object>() } });
        }

        private void OnCheckPoint(ServerPeer peer, Dictionary<byte, object> message)
        {
            Room room = peer.room;
            if (room.isRushTime)
                return;
            room.isRushTime = true;
            room.rushTimeEnd = DateTime.UtcNow.AddSeconds(Convert.ToInt32(message[(byte)ParameterCode.RushTimeSeconds]));
            SendToRoom(room, null, DataContentFlag.StartRushTime, new Dictionary<byte, object>());
        }

        private void OnDisqualified(ServerPeer peer, Dictionary<byte, object> message)
        {
            int playerId = Convert.ToInt32(message[(byte)ParameterCode.PlayersDisqalification]);
            SendToRoom(peer.room, peer, DataContentFlag.PlayersDisqalificationEvent, new Dictionary<byte, object> { { (byte)ParameterCode.PlayersDisqalification, playerId } });
            ServerPeer player = peer.room.members.Find(m => m.memberId == playerId);
            if (player != null)
                player.isDisqualified = true;
            CheckEndOfGame(peer.room);
        }

        // The first finish starts the final countdown (its length comes with the finish); who finishes after its end
        // (the clients send Finish themselves then) is placed by the distance it reports.
        private void OnFinish(ServerPeer peer, Dictionary<byte, object> message)
        {
            Room room = peer.room;
            if (peer.finishOrder >= 0)
                return;
            peer.finishOrder = room.finishedCount++;
            peer.isLateFinish = room.isCountdownOver;
            peer.reportedDistance = Convert.ToInt32(message[(byte)ParameterCode.PlayerTrackLenght]);
            SendToRoom(room, peer, DataContentFlag.Finish, new Dictionary<byte, object> { { (byte)ParameterCode.UserID, peer.memberId } });
            if (peer.finishOrder == 0)
            {
                room.countdownEnd = DateTime.UtcNow.AddSeconds(Convert.ToInt32(message[(byte)ParameterCode.FinalCoundownSeconds]));
                SendToRoom(room, null, DataContentFlag.StartFinalCountdown, new Dictionary<byte, object>());
            }
            CheckEndOfGame(room);
        }

        private void CheckEndOfGame(Room room)
        {
            if (room.isOver || !room.isReady || !room.members.All(m => m.finishOrder >= 0 || m.isDisqualified))
                return;
            List<ServerPeer> order = room.members.OrderBy(m => m.isDisqualified).ThenBy(m => m.isLateFinish)
                .ThenBy(m => m.isLateFinish ? -m.reportedDistance : m.finishOrder).ToList();
            SendToRoom(room, null, DataContentFlag.EndOfGame, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.RoomLeaderboard, order.Select(m => m.memberId).ToArray() },
            });
            for (int place = 0; place < order.Count; place++)
            {
                ServerPeer member = order[place];
                if (!member.isDisqualified && !member.isLateFinish)
                {
                    member.account.score += ScoreRewards[Math.Min(place, ScoreRewards.Length - 1)];
                    member.account.coins += CoinsRewards[Math.Min(place, CoinsRewards.Length - 1)];
                }
                RefreshUserData(member);
            }
            // The members stay together for the chat of the finish panel until they leave.
            room.isOver = true;
            rooms.Remove(room.id);
        }

        private void OnTick()
        {
            DateTime now = DateTime.UtcNow;
            foreach (Room room in rooms.Values)
            {
                if (room.finishedCount > 0 && !room.isCountdownOver && now >= room.countdownEnd)
                {
                    room.isCountdownOver = true;
                    SendToRoom(room, null, DataContentFlag.EndFinalCountdown, new Dictionary<byte, object>());
                }
                if (room.isRushTime && now >= room.rushTimeEnd)
                {
                    room.isRushTime = false;
                    SendToRoom(room, null, DataContentFlag.StopRushTime, new Dictionary<byte, object>());
                }
            }
        }
    }
}
