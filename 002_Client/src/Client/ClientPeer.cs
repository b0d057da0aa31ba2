/*
 * Turns incoming messages into listener callbacks that run later, when Proceed is called, rather
 * than inside the receive path that calls the Receive* overrides. Event, warning and service
 * messages go through the reliable branch of HandleMessage, which acknowledges them and drops
 * repeats. Data and error messages are only deserialized. The pending-callback list is shared
 * between the receive side and Proceed and is guarded by one lock. SendConnect and SendDisconnect
 * build empty service messages encrypted with the current key.
 */
namespace Client
{
    using NetworkBase;
    using System;
    using System.Collections.Generic;
    using Serialization = NetworkBase.Serialization;

    public sealed class ClientPeer : PeerBase
    {
        // Fields
        private INetworkPeerListener listener;
        /// <summary>
        /// Callbacks queued by the Receive* overrides, waiting for the next Proceed; read and
        /// written only under listLock.
        /// </summary>
        private List<Action> userEventsList = new List<Action>();
        /// <summary>
        /// Shared by AddUserEvent and Proceed, so a callback queued during a drain waits until
        /// Clear has run and is kept for the next pass instead of being wiped.
        /// </summary>
        private object listLock = new object();

        // Methods
        public ClientPeer(INetworkPeerListener listener, ComparableEndPoint endPoint)
        {
            this.listener = listener;
            base.endPoint = endPoint;
        }

        public void InitSessionKey(byte[] roomKey)
        {
            base.keyController.InitSessionKey(roomKey);
        }

        public void Proceed()
        {
            lock (listLock)
            {
                int index = 0;
                // Count is re-read on every pass, and the lock is re-entrant, so a callback that
                // queues another on this thread has it run in the same pass before Clear.
                while (index < userEventsList.Count)
                {
                    // A throwing listener is logged and skipped, so the rest of the queue still
                    // runs and Clear still happens.
                    try
                    {
                        userEventsList[index]();
                    }
                    catch (Exception exception)
                    {
                        UnityEngine.Debug.LogException(exception);
                    }
                    index++;
                }
                userEventsList.Clear();
                // The reliable-message handler gets its turn on the same call, after the listener
                // callbacks and still under the lock.
                base.reliableMessagesHandler.Proceed(this);
            }
        }

        protected void SendConnect()
        {
            // Empty payload; only the service/connect flags matter.
            byte[] data = DataHandler.Serialize("", Serialization.MessageTypeFlag.Service, Serialization.DataContentFlag.Connect);
            data = EncryptionHandler.Encrypt(data, base.keyController.currentEncryptionKey);
            DataSender.Send(data, base.endPoint);
        }

        public void SendDisconnect()
        {
            byte[] data = DataHandler.Serialize("", Serialization.MessageTypeFlag.Service, Serialization.DataContentFlag.Disconnect);
            data = EncryptionHandler.Encrypt(data, base.keyController.currentEncryptionKey);
            DataSender.Send(data, base.endPoint);
        }

        /// <summary>
        /// Data messages take the unreliable path, with no acknowledgement and no duplicate check;
        /// a parse failure queues nothing.
        /// </summary>
        protected override void ReceiveDataMessage(byte[] data, Serialization.DataContentFlag dataContentFlag)
        {
            object deserialized = HandleMessage(data, false);
            if (deserialized != null)
            {
                // The closure captures the object and flag, so the listener receives them later on
                // whichever thread calls Proceed.
                AddUserEvent(() =>
                {
                    listener.OnDataReceived(deserialized, dataContentFlag);
                });
            }
        }

        protected override void ReceiveErrorMessage(byte[] data, Serialization.DataContentFlag dataContentFlag)
        {
            object deserialized = HandleMessage(data, false);
            if (deserialized != null)
                AddUserEvent(() => 
            {
                listener.OnErrorReceived(deserialized, dataContentFlag);
            });
        }

        protected override void ReceiveEventMessage(byte[] data, Serialization.DataContentFlag dataContentFlag)
        {
            object message = this.HandleMessage(data, true);
            if (message != null)
            {
                this.AddUserEvent(() => 
                    {
                        listener.OnEventReceived(message, dataContentFlag);
                    });
            }
        }

        /// <summary>
        /// Returns the deserialized object, or null on a parse failure, an acknowledgement, or a
        /// repeated reliable id. Example: the first copy of id "7" is recorded, acknowledged and
        /// returned. A second copy is acknowledged again and returns null, so the listener sees it
        /// once while every copy still gets an acknowledgement.
        /// </summary>
        protected object HandleMessage(byte[] data, bool isReliable)
        {
            object deserialized;
            string errorMessage;

            if (!DataHandler.Deserialize(data, out deserialized, out errorMessage))
            {
                Serialization.MessageTypeFlag messageType;
                Serialization.DataContentFlag dataContentFlag;
                DataHandler.ReadFlags(data, out messageType, out dataContentFlag);
                // The flags and string form are logged because the raw bytes could not be turned
                // into an object.
                UnityEngine.Debug.Log("Unable to parse message.");
                UnityEngine.Debug.Log(messageType + " " + dataContentFlag + " " + DataHandler.DeserializeToString(data) + " Hash: " + errorMessage);
                return null;
            }
            else
            {
                if (isReliable)
                {
                    Serialization.MessageTypeFlag messageType;
                    Serialization.DataContentFlag dataContentFlag;
                    DataHandler.ReadFlags(data, out messageType, out dataContentFlag);
                    // Reliable messages must deserialize to a byte-keyed dictionary holding
                    // MessageID; anything else makes the as-cast null and the lookup throw.
                    Dictionary<byte, object> messageData = deserialized as Dictionary<byte, object>;
                    string messageId = messageData[(byte)ParameterCode.MessageID].ToString();

                    // MessageReceived is the other side acknowledging one of our reliable
                    // messages: it is marked and nothing reaches the listener.
                    if (dataContentFlag == Serialization.DataContentFlag.MessageReceived)
                    {
                        base.reliableMessagesHandler.MarkAsReceived(messageId);
                        return null;
                    }
                    
                    byte[] encrKey = null;
                    if (messageData.ContainsKey((byte)ParameterCode.Token))
                    {
                        // The token arrives as a list of boxed numbers. Convert.ToByte throws for
                        // values outside 0–255. The derived key is used only for the
                        // acknowledgement below; without a token encrKey stays null.
                        List<object> boxedArray = messageData[(byte)ParameterCode.Token] as List<object>;
                        byte[] tokenBytes = new byte[boxedArray.Count];

                        for (int i = 0; i < boxedArray.Count; i++)
                        {
                            tokenBytes[i] = Convert.ToByte(boxedArray[i]);
                        }

                        encrKey = base.keyController.GenerateKey(tokenBytes);
                    }

                    if (base.reliableMessagesHandler.IsUnhandledMessage(messageId))
                    {
                        // An empty payload is stored just to record the id, so later copies fail
                        // IsUnhandledMessage.
                        base.reliableMessagesHandler.TryAddMessage(new byte[0], messageId);
                        base.reliableMessagesHandler.MarkAsReceived(messageId);
                        base.SendServiceMessage(new Dictionary<byte, object>() { { (byte)ParameterCode.MessageID, messageId } }, Serialization.DataContentFlag.MessageReceived, messageId, encrKey);
                    }
                    else
                    {
                        base.SendServiceMessage(new Dictionary<byte, object>() { { (byte)ParameterCode.MessageID, messageId } }, Serialization.DataContentFlag.MessageReceived, messageId, encrKey);
                        return null;
                    }
                }
                return deserialized;
            }
        }

        protected override void ReceiveWarningMessage(byte[] data, Serialization.DataContentFlag dataContentFlag)
        {
            object deserialized = HandleMessage(data, true);
            if (deserialized != null)
                AddUserEvent(() => 
                {
                    listener.OnWarningReceived(deserialized, dataContentFlag);
                });
        }
        protected override void ReceiveServiceMessage(byte[] data, Serialization.DataContentFlag dataContentFlag)
        {
            object deserialized = HandleMessage(data, true);
            if (deserialized != null)
                AddUserEvent(() => 
                {
                    listener.OnServiceMessageReceived(deserialized, dataContentFlag);
                });
        }

        protected void AddUserEvent(Action action)
        {
            lock (listLock)
            {
                userEventsList.Add(action);
            }
        }
    }
}
