/*
 * Gives game code one entry point: InitializeSocket picks the serializer, connects a ClientSocket
 * and keeps its peer, and most other methods forward to that socket or peer. Every method except
 * Proceed and Ping needs InitializeSocket to have run first; Proceed checks for a missing socket.
 * Ping uses its own short-lived UdpClient.
 */
namespace Client
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System;
    using UnityEngine;

    public class GameClient : ApplicationBase
    {
        // Fields
        internal ClientPeer client;

        // Methods
        public void InitializeSocket(INetworkPeerListener listener, string ip, int port, DataSerializationFlag serializationType)
        {
            NetworkBase.Logger.enableLogging = false;
            // The serializer is chosen before Connect because Connect already starts receiving,
            // and incoming data may be deserialized at once.
            DataHandler.InitialiseSerializator(serializationType);
            socket = new ClientSocket();
            (socket as ClientSocket).Connect(listener, ip, port);
            client = (socket as ClientSocket).client;
            socket.SetSendTimeout(500);
            socket.SetReceiveTimeout(500);
        }

        public void Disconnect()
        {
            (socket as ClientSocket).Disconnect();
        }

        public void ShutDownSocket()
        {
            (socket as ClientSocket).ShutDownSocket();
        }

        public void InitSessionKey(byte[] roomKey)
        {
            client.InitSessionKey(roomKey);
        }

        public void Proceed()
        {
            if (socket != null)
                (socket as ClientSocket).Proceed();
        }

        public void SendEvent(object data, DataContentFlag dataContentFlag, string messageId)
        {
            client.SendEventMessage(data, dataContentFlag, messageId);
        }

        public void SendServiceMessage(object data, DataContentFlag dataContentFlag, string messageId)
        {
            // Passes no explicit key, unlike ClientPeer's acknowledgements, which may pass a
            // token-derived one.
            client.SendServiceMessage(data, dataContentFlag, messageId, null);
        }

        public void SendData(object data, DataContentFlag dataContentFlag)
        {
            client.SendDataMessage(data, dataContentFlag);
        }

        public void ClearMessagesCache()
        {
            client.ClearMessagesCache();
        }

        public void ResetEncrytpionKey()
        {
            client.ResetEncrytpionKey();
        }

        /// <summary>
        /// Sends an empty datagram from a fresh UdpClient and waits up to 500 ms for any reply. The
        /// result is the elapsed wall-clock time: a reply after 35 ms gives true and ping ≈ 35. A
        /// timeout or any error gives false with ping left at -1.
        /// </summary>
        public bool Ping(string IP, int port, out double ping)
        {
            ping = -1;

            try
            {
                var time = DateTime.Now;

                using (var udpClient = new System.Net.Sockets.UdpClient(IP, port))
                {
                    udpClient.Client.ReceiveTimeout = 500;
                    udpClient.Client.SendTimeout = 500;
                    udpClient.Send(new byte[0], 0);
                    var endPoint = new System.Net.IPEndPoint(0, 0);
                    udpClient.Receive(ref endPoint);
                    ping = (DateTime.Now - time).TotalMilliseconds;
                }
                return true;
            }
            catch(Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }
    }
}
