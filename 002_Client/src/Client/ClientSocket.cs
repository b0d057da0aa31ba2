/*
 * Opens a UDP socket connected to one server and creates its ClientPeer. It keeps one asynchronous
 * receive pending: each completed receive hands the trimmed bytes to the peer and starts the next.
 * The disconnected flag, set by Disconnect and ShutDownSocket, stops the chain from re-arming.
 */
namespace Client
{
    using NetworkBase;
    using System;
    using System.Net;
    using System.Net.Sockets;

    public class ClientSocket : SocketBase
    {
        // Fields
        protected bool disconnected = false;
        protected EndPoint serverEndPoint;

        // Properties
        internal ClientPeer client { get; private set; }

        // Methods
        public void Connect(INetworkPeerListener listener, string ip, int port)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // IPAddress.Parse performs no name lookup, so ip must be a literal address.
            serverEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            socket.Connect(serverEndPoint);
            // The peer exists before the first receive is started, so ReceiveCallback always finds
            // client set.
            client = new ClientPeer(listener, new ComparableEndPoint(serverEndPoint));
            ReceiveDataLoop();
        }

        public void Proceed()
        {
            client.Proceed();
        }

        public void Disconnect()
        {
            // The flag is set first, so the receive failure caused by closing does not start
            // another receive; the disconnect message goes out before the socket closes.
            disconnected = true;
            client.SendDisconnect();
            
            try
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch
            {
                UnityEngine.Debug.Log("Socket allready disposed.");
            }
        }

        public void ShutDownSocket()
        {
            disconnected = true;
            socket.Close();
        }
        
        public override void ReceiveDataLoop()
        {
            if (disconnected)
                return;

            EndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // A fresh buffer per receive means a finishing callback never shares its bytes with
            // the next pending receive.
            byte[] buffer = new byte[1024];
            try
            {
                var receivedData = new SocketReceivedData() { binaryData = buffer, endpoint = remoteEndPoint };
                socket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref remoteEndPoint, new AsyncCallback(ReceiveCallback), receivedData);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);

                if (!(e is ObjectDisposedException)) // a closed socket receives no more: retrying it would recurse without end
                    ReceiveDataLoop();
            }
        }
        
        protected void ReceiveCallback(IAsyncResult result)
        {
            try
            {
                var receivedData = result.AsyncState as SocketReceivedData;
                // count is the datagram's real length, so a 40-byte datagram reaches the peer as a
                // 40-byte array, not 1024.
                int count = socket.EndReceiveFrom(result, ref receivedData.endpoint);
                byte[] cuttedBuffer = new byte[count];
                Array.Copy(receivedData.binaryData, cuttedBuffer, count);
                client.ReceiveData(cuttedBuffer);
            }
            catch (Exception ex)
            {

                UnityEngine.Debug.Log(ex.ToString());
            }
            finally
            {
                // Re-arms even after an error; once disconnected is set, ReceiveDataLoop returns
                // at once and the chain ends.
                ReceiveDataLoop();
            }
        }
    }
}
