// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    // The transport: one UDP socket on 127.0.0.1, one ServerPeer per client endpoint, all work on one loop thread.
    // It answers Connect, Echo and Disconnect; every other delivered message goes to the game (Game.cs, Rooms.cs, Accounts.cs).
    public partial class Server : SocketBase
    {
        private static readonly byte[] pong = Encoding.ASCII.GetBytes("Play2StayRunner pong");
        private readonly Dictionary<ComparableEndPoint, ServerPeer> peers = new Dictionary<ComparableEndPoint, ServerPeer>();
        private readonly int requestedPort;
        private Thread thread;
        private volatile bool running;

        public int Port { get; private set; }

        public ServerPeer[] Peers
        {
            get
            {
                lock (peers)
                {
                    return new List<ServerPeer>(peers.Values).ToArray();
                }
            }
        }

        public Server(int port)
        {
            requestedPort = port;
        }

        public void Start()
        {
            DataHandler.InitialiseSerializator(DataSerializationFlag.JSON);
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, requestedPort));
            Port = ((IPEndPoint)socket.LocalEndPoint).Port;
            SetReceiveTimeout(20);
            running = true;
            thread = new Thread(ReceiveDataLoop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            running = false;
            thread.Join();
            socket.Close();
        }

        public override void ReceiveDataLoop()
        {
            byte[] buffer = new byte[2048];
            while (running)
            {
                EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                int count = -1;
                try
                {
                    count = socket.ReceiveFrom(buffer, ref remote);
                }
                catch (SocketException)
                {
                    // the 20 ms time-out, or an ICMP error from a client that went away
                }
                if (count == 0)
                    socket.SendTo(pong, remote); // GameClient.Ping
                else if (count > 0)
                    Receive(buffer, count, remote);
                foreach (ServerPeer peer in Peers)
                {
                    peer.Proceed();
                }
                OnTick();
            }
        }

        internal void Dispatch(ServerPeer peer, MessageTypeFlag messageType, DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            switch (dataContentFlag)
            {
                case DataContentFlag.Connect:
                    peer.SendService(DataContentFlag.Connect, new Dictionary<byte, object>());
                    break;
                case DataContentFlag.Echo:
                    peer.SendEvent(DataContentFlag.Echo, new Dictionary<byte, object>());
                    return;
                case DataContentFlag.Disconnect:
                    lock (peers)
                    {
                        peers.Remove(peer.EndPoint);
                    }
                    LeaveRoom(peer);
                    return;
                case DataContentFlag.LogOut:
                    peer.ClearMessagesCache();
                    peer.ResetEncrytpionKey();
                    break;
            }
            OnGameMessage(peer, messageType, dataContentFlag, message);
        }

        private void Receive(byte[] buffer, int count, EndPoint remote)
        {
            ComparableEndPoint endPoint = new ComparableEndPoint(remote, socket);
            ServerPeer peer;
            lock (peers)
            {
                if (!peers.TryGetValue(endPoint, out peer))
                {
                    peer = new ServerPeer(this, endPoint);
                    peers.Add(endPoint, peer);
                }
            }
            byte[] data = new byte[count];
            Array.Copy(buffer, data, count);
            try
            {
                peer.ReceiveData(data);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
            }
        }
    }
}
