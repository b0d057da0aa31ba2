// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System.Collections.Generic;

    // A peer acks and de-duplicates reliable messages, then hands them to Server.Dispatch; the game answers with
    // SendEvent/SendService/SendWarning (reliable, id 26 added), SendData, SendError. Everything runs on the server loop thread.
    public partial class ServerPeer : PeerBase
    {
        private int lastMessageId;
        private readonly Server server;

        public ComparableEndPoint EndPoint
        {
            get { return endPoint; }
        }

        public ServerPeer(Server server, ComparableEndPoint endPoint)
        {
            this.server = server;
            this.endPoint = endPoint;
        }

        public void SendEvent(DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            SendReliable(MessageTypeFlag.Event, dataContentFlag, message);
        }

        public void SendService(DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            SendReliable(MessageTypeFlag.Service, dataContentFlag, message);
        }

        public void SendWarning(DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            SendReliable(MessageTypeFlag.Warning, dataContentFlag, message);
        }

        public void SendData(DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            SendDataMessage(message, dataContentFlag);
        }

        public void SendError(ErrorCode errorCode)
        {
            SendMessage((int)errorCode, MessageTypeFlag.Error, DataContentFlag.None, null, null);
        }

        public void InitSessionKey(byte[] roomKey)
        {
            keyController.InitSessionKey(roomKey);
        }

        public void Proceed()
        {
            reliableMessagesHandler.Proceed(this);
        }

        protected override void ReceiveDataMessage(byte[] data, DataContentFlag dataContentFlag)
        {
            Handle(data, MessageTypeFlag.Data, dataContentFlag, false);
        }

        protected override void ReceiveEventMessage(byte[] data, DataContentFlag dataContentFlag)
        {
            Handle(data, MessageTypeFlag.Event, dataContentFlag, true);
        }

        protected override void ReceiveWarningMessage(byte[] data, DataContentFlag dataContentFlag)
        {
            Handle(data, MessageTypeFlag.Warning, dataContentFlag, true);
        }

        protected override void ReceiveErrorMessage(byte[] data, DataContentFlag dataContentFlag)
        {
            Handle(data, MessageTypeFlag.Error, dataContentFlag, false);
        }

        protected override void ReceiveServiceMessage(byte[] data, DataContentFlag dataContentFlag)
        {
            Handle(data, MessageTypeFlag.Service, dataContentFlag, true);
        }

        // Key 26 is written last (GetRoomsList needs the rooms first); the id never looks like a client's "c..." id.
        private void SendReliable(MessageTypeFlag messageType, DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            string messageId = "s" + ++lastMessageId;
            Dictionary<byte, object> copy = new Dictionary<byte, object>();
            foreach (KeyValuePair<byte, object> pair in message)
            {
                if (pair.Key != 0x1a)
                    copy.Add(pair.Key, pair.Value);
            }
            copy.Add(0x1a, messageId);
            SendMessage(copy, messageType, dataContentFlag, messageId, null);
        }

        private void Handle(byte[] data, MessageTypeFlag messageType, DataContentFlag dataContentFlag, bool isReliable)
        {
            object deserialized;
            string errorMessage;
            if (!DataHandler.Deserialize(data, out deserialized, out errorMessage))
            {
                Logger.WriteLog("Unable to parse " + messageType + " " + dataContentFlag + ": " + errorMessage);
                return;
            }
            Dictionary<byte, object> message = deserialized as Dictionary<byte, object>;
            object messageId;
            if (isReliable && message != null && message.TryGetValue(0x1a, out messageId))
            {
                if (dataContentFlag == DataContentFlag.MessageReceived)
                {
                    reliableMessagesHandler.MarkAsReceived(messageId.ToString());
                    return;
                }
                // Every copy is acked (sent once: acks are not acked); only the first is delivered. Client ids repeat
                // within a millisecond, so the flag is part of the handled-id key.
                SendMessage(new Dictionary<byte, object> { { 0x1a, messageId } }, MessageTypeFlag.Service, DataContentFlag.MessageReceived, null, null);
                string handledId = messageId + "/" + (byte)dataContentFlag;
                if (!reliableMessagesHandler.IsUnhandledMessage(handledId))
                    return;
                reliableMessagesHandler.MarkAsReceived(handledId);
            }
            server.Dispatch(this, messageType, dataContentFlag, message);
        }
    }
}
