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
                peer.SendError(ErrorCode.YouAreNotExistOnServer);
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
                case DataContentFlag.JoinRandomOrCreateRoom:
                    JoinRandomOrCreateRoom(peer, message);
                    return;
                case DataContentFlag.CreateRoom:
                    JoinRoom(peer, CreateRoom(Convert.ToString(message[(byte)ParameterCode.Map]), Convert.ToInt32(message[(byte)ParameterCode.MaxPlayers]),
                        Convert.ToString(message[(byte)ParameterCode.RoomName]), Convert.ToString(message[(byte)ParameterCode.RoomPassword])));
                    return;
                case DataContentFlag.JoinRoom:
                    Room room;
                    if (rooms.TryGetValue(Convert.ToInt32(message[(byte)ParameterCode.RoomId]), out room) && room.IsOpen
                        && room.password == Convert.ToString(message[(byte)ParameterCode.RoomPassword]))
                        JoinRoom(peer, room);
                    else
                        peer.SendError(ErrorCode.NoExistingRoomsForThisMap);
                    return;
                case DataContentFlag.GetRoomList:
                    SendRoomsList(peer, message);
                    return;
                case DataContentFlag.FindRoom:
                    FindRoom(peer, message);
                    return;
            }
            if (peer.room == null)
            {
                OnAccountMessage(peer, dataContentFlag, message);
                return;
            }
            // In a room: relays, keyed by the sender's member id.
            if (message.ContainsKey((byte)ParameterCode.Id))
                message[(byte)ParameterCode.Id] = peer.memberId;
            switch (dataContentFlag)
            {
                case DataContentFlag.TransformView:
                    RelayViewData(peer, message);
                    break;
                case DataContentFlag.LeaveRoom:
                    // A disqualified player leaves the race but stays to watch it (spectator view) until it logs out.
                    if (!peer.isDisqualified)
                        LeaveRoom(peer);
                    break;
                case DataContentFlag.AbilityStart:
                case DataContentFlag.AbilityAction:
                case DataContentFlag.AbilityStop:
                case DataContentFlag.ReportImmortalityTimeEnd:
                case DataContentFlag.ObstacleInteract:
                    SendToRoom(peer.room, peer, dataContentFlag, message);
                    break;
                case DataContentFlag.Message:
                    SendToRoom(peer.room, null, dataContentFlag, message);
                    break;
                case DataContentFlag.PlayerDisqualified:
                    OnDisqualified(peer, message);
                    break;
                case DataContentFlag.CheckPointChecked:
                    OnCheckPoint(peer, message);
                    break;
                case DataContentFlag.someoneFinished:
                    OnFinish(peer, message);
                    break;
                default:
                    OnAccountMessage(peer, dataContentFlag, message);
                    break;
            }
        }
    }
}
