// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System;
    using System.Collections.Generic;

    // The game: every client message the transport does not answer itself (gaps/network.md §3.3-3.5).
    public partial class Server
    {
        private void OnGameMessage(ServerPeer peer, MessageTypeFlag messageType, DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            if (dataContentFlag == DataContentFlag.Connect)
            {
                OnConnect(peer, message);
                return;
            }
            if (peer.account == null)
            {
                peer.SendError(ErrorCode.ClientIsNotExistOnServerSide);
                return;
            }
            switch (dataContentFlag)
            {
                case DataContentFlag.Login:
                    OnLogin(peer, message);
                    return;
                case DataContentFlag.LogOut:
                    LeaveRoom(peer);
                    return;
                case DataContentFlag.JoinRandomRoom:
                    JoinRandomOrCreateRoom(peer, message);
                    return;
                case DataContentFlag.CreateRoom:
                    JoinRoom(peer, CreateRoom(Convert.ToString(message[(byte)ParameterCode.RoomTrackName]), Convert.ToInt32(message[(byte)ParameterCode.MaxPlayers]),
                        Convert.ToString(message[(byte)ParameterCode.RoomName]), Convert.ToString(message[(byte)ParameterCode.RoomPassword])));
                    return;
                case DataContentFlag.JoinTheRoom:
                    Room room;
                    if (rooms.TryGetValue(Convert.ToInt32(message[(byte)ParameterCode.RoomId]), out room) && room.IsOpen
                        && room.password == Convert.ToString(message[(byte)ParameterCode.RoomPassword]))
                        JoinRoom(peer, room);
                    else
                        peer.SendError(ErrorCode.RoomIsNotExistOrWasDispiosed);
                    return;
                case DataContentFlag.GetRoomsList:
                    SendRoomsList(peer, message);
                    return;
                case DataContentFlag.FindFreeRoom:
                    FindRoom(peer, message);
                    return;
            }
            if (peer.room == null)
            {
                OnAccountMessage(peer, dataContentFlag, message);
                return;
            }
            // In a room: relays, keyed by the sender's member id.
            if (message.ContainsKey((byte)ParameterCode.UserID))
                message[(byte)ParameterCode.UserID] = peer.memberId;
            switch (dataContentFlag)
            {
                case DataContentFlag.UserData:
                    RelayViewData(peer, message);
                    break;
                case DataContentFlag.LeaveRoom:
                    // A disqualified player leaves the race but stays to watch it (spectator view) until it logs out.
                    if (!peer.isDisqualified)
                        LeaveRoom(peer);
                    break;
                case DataContentFlag.AbilityStartEvent:
                case DataContentFlag.AbilityActionEvent:
                case DataContentFlag.AbilityEndEvent:
                case DataContentFlag.UserImmortality:
                case DataContentFlag.ObstacleInteractEvent:
                    SendToRoom(peer.room, peer, dataContentFlag, message);
                    break;
                case DataContentFlag.ChatMessage:
                    SendToRoom(peer.room, null, dataContentFlag, message);
                    break;
                case DataContentFlag.PlayersDisqalificationEvent:
                    OnDisqualified(peer, message);
                    break;
                case DataContentFlag.UserHitCheckPoint:
                    OnCheckPoint(peer, message);
                    break;
                case DataContentFlag.Finish:
                    OnFinish(peer, message);
                    break;
                default:
                    OnAccountMessage(peer, dataContentFlag, message);
                    break;
            }
        }
    }
}
