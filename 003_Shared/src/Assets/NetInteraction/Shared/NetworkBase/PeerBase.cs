/*
 * Carries messages between two ends over datagrams. PeerBase decrypts and checks each incoming
 * packet, then hands it to its subclass by message type, and it builds every outgoing packet
 * through one SendMessage path. ReliableMessagesHandler keeps the encrypted packets that carry an
 * id, and its Proceed hands the due ones back to PeerBase.SendPacket. The same id table also
 * records incoming ids through MarkAsReceived, so IsUnhandledMessage can tell a repeat from a new
 * message. Receive tries KeyController's ReceiveKeys in order; send uses the current key unless
 * the caller gives one.
 */
namespace NetworkBase
{
    using NetworkBase.Serialization;
    using System;
    using System.Collections.Generic;

    // One end of a connection. Receive: decrypt with the first key whose hash fits, read the flags, dispatch.
    // Send: serialize, encrypt, send; a message with an id is kept and resent until the other end acks it.
    public abstract class PeerBase
    {
        /// <summary>
        /// Destination of every SendPacket call. Nothing in this class assigns it, so a derived
        /// peer has to set it before anything is sent.
        /// </summary>
        protected ComparableEndPoint endPoint;
        protected KeyController keyController = new KeyController();
        protected ReliableMessagesHandler reliableMessagesHandler = new ReliableMessagesHandler();

        /// <summary>
        /// Takes one raw datagram. Each key from ReceiveKeys is tried in turn, and the first whose
        /// decrypted bytes pass DataHandler.CheckHash wins; a packet that no key opens is logged
        /// and dropped.
        /// </summary>
        public void ReceiveData(byte[] data)
        {
            // An empty datagram has nothing to decrypt and is ignored without a log line.
            if (data.Length == 0)
                return;
            byte[] plain = null;
            foreach (byte[] key in keyController.ReceiveKeys())
            {
                plain = EncryptionHandler.Decrypt(data, key);
                if (DataHandler.CheckHash(plain))
                    break;
                // Reset after every failed key, so that if the last key fails too, plain is null
                // and the refusal below is reached.
                plain = null;
            }
            if (plain == null)
            {
                Logger.WriteLog("Packet refused: wrong key or broken hash.");
                return;
            }
            MessageTypeFlag messageType;
            DataContentFlag dataContentFlag;
            DataHandler.ReadFlags(plain, out messageType, out dataContentFlag);
            // A message type outside these five cases falls through the switch and is dropped
            // without a log line.
            switch (messageType)
            {
                case MessageTypeFlag.Data:
                    ReceiveDataMessage(plain, dataContentFlag);
                    break;
                case MessageTypeFlag.Event:
                    ReceiveEventMessage(plain, dataContentFlag);
                    break;
                case MessageTypeFlag.Warning:
                    ReceiveWarningMessage(plain, dataContentFlag);
                    break;
                case MessageTypeFlag.Error:
                    ReceiveErrorMessage(plain, dataContentFlag);
                    break;
                case MessageTypeFlag.Service:
                    ReceiveServiceMessage(plain, dataContentFlag);
                    break;
            }
        }

        protected abstract void ReceiveDataMessage(byte[] data, DataContentFlag dataContentFlag);
        protected abstract void ReceiveEventMessage(byte[] data, DataContentFlag dataContentFlag);
        protected abstract void ReceiveWarningMessage(byte[] data, DataContentFlag dataContentFlag);
        protected abstract void ReceiveErrorMessage(byte[] data, DataContentFlag dataContentFlag);
        protected abstract void ReceiveServiceMessage(byte[] data, DataContentFlag dataContentFlag);

        public void SendEventMessage(object data, DataContentFlag dataContentFlag, string messageId)
        {
            SendMessage(data, MessageTypeFlag.Event, dataContentFlag, messageId, null);
        }

        public void SendServiceMessage(object data, DataContentFlag dataContentFlag, string messageId, byte[] encryptionKey)
        {
            SendMessage(data, MessageTypeFlag.Service, dataContentFlag, messageId, encryptionKey);
        }

        /// <summary>
        /// Data messages pass no id, so they are sent once and never kept; event and service
        /// messages take an id and can be resent.
        /// </summary>
        public void SendDataMessage(object data, DataContentFlag dataContentFlag)
        {
            SendMessage(data, MessageTypeFlag.Data, dataContentFlag, null, null);
        }

        public void ClearMessagesCache()
        {
            reliableMessagesHandler.Clear();
        }

        /// <summary>
        /// Only KeyController's state is reset. Reliable packets already stored keep the bytes they
        /// were encrypted with.
        /// </summary>
        public void ResetEncrytpionKey()
        {
            keyController.Reset();
        }

        // messageId null: sent once. Otherwise kept under the id (unless the id is known already) until MarkAsReceived.
        // A null key means the current key. A token (byte[] under ParameterCode.Token) makes the ack of this message come under GenerateKey(token).
        protected void SendMessage(object data, MessageTypeFlag messageType, DataContentFlag dataContentFlag, string messageId, byte[] encryptionKey)
        {
            Dictionary<byte, object> message = data as Dictionary<byte, object>;
            object token;
            // Only a dictionary payload whose Token entry is a byte array triggers GenerateKey;
            // any other payload or token type skips it. It runs before the key is read on the next
            // line, so whatever it changes in keyController already holds for this packet.
            if (message != null && message.TryGetValue((byte)ParameterCode.Token, out token) && token is byte[])
                keyController.GenerateKey((byte[])token);
            byte[] packet = EncryptionHandler.Encrypt(DataHandler.Serialize(data, messageType, dataContentFlag), encryptionKey ?? keyController.currentEncryptionKey);
            // The encrypted bytes are stored, so every resend repeats the same ciphertext even if
            // keys change later. With a duplicate id, TryAddMessage returns false and the packet
            // is still sent once here.
            if (messageId != null)
                reliableMessagesHandler.TryAddMessage(packet, messageId);
            SendPacket(packet);
        }

        /// <summary>
        /// Internal so that ReliableMessagesHandler.Proceed can resend stored packets through the
        /// same DataSender path.
        /// </summary>
        internal void SendPacket(byte[] packet)
        {
            DataSender.Send(packet, endPoint);
        }
    }

    // Ids of sent messages waiting for their ack, and of handled incoming messages (one table). Thread-safe.
    public class ReliableMessagesHandler
    {
        /// <summary>
        /// Each packet without an ack is resent at most once per 200 ms. For example, a packet
        /// added at t = 0 first becomes due at 0.2 s.
        /// </summary>
        private static readonly TimeSpan resendInterval = TimeSpan.FromMilliseconds(200);

        private class Message
        {
            public byte[] data;
            public bool received;
            public DateTime nextSendTime;
        }

        /// <summary>
        /// Keyed by message id for both directions. Entries stay until Clear, which is what lets a
        /// repeated incoming id be recognised.
        /// </summary>
        private readonly Dictionary<string, Message> messages = new Dictionary<string, Message>();

        public bool TryAddMessage(byte[] data, string messageId)
        {
            lock (messages)
            {
                // A repeated id leaves the first stored packet and its timer untouched.
                if (messages.ContainsKey(messageId))
                    return false;
                messages.Add(messageId, new Message { data = data, nextSendTime = DateTime.UtcNow + resendInterval });
                return true;
            }
        }

        public void MarkAsReceived(string messageId)
        {
            lock (messages)
            {
                // Replaces any pending entry with a data-less one flagged received, so Proceed
                // stops resending it. An id not present yet is added, which records it as handled.
                messages[messageId] = new Message { received = true };
            }
        }

        public bool IsUnhandledMessage(string messageId)
        {
            lock (messages)
            {
                // True only for an id never added or marked, so the second arrival of a handled id
                // answers false.
                return !messages.ContainsKey(messageId);
            }
        }

        // Resends, through the peer, every message without an ack whose resend time has come.
        public void Proceed(PeerBase peer)
        {
            // Due packets are collected under the lock and sent after it is released, so socket
            // sends do not hold up MarkAsReceived or TryAddMessage on other threads.
            List<byte[]> due = new List<byte[]>();
            lock (messages)
            {
                DateTime now = DateTime.UtcNow;
                foreach (Message message in messages.Values)
                {
                    if (!message.received && message.nextSendTime <= now)
                    {
                        due.Add(message.data);
                        // The next time counts from now, not from the missed time. Proceed called
                        // at 0.35 s for a packet due at 0.2 s sends it once and sets 0.55 s, with
                        // no burst to catch up.
                        message.nextSendTime = now + resendInterval;
                    }
                }
            }
            foreach (byte[] data in due)
            {
                peer.SendPacket(data);
            }
        }

        public void Clear()
        {
            lock (messages)
            {
                messages.Clear();
            }
        }
    }
}
