namespace NetworkBase
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    public abstract class SocketBase
    {
        [ThreadStatic]
        internal static Socket lastSocket;
        private Socket currentSocket;

        // Assigning it also makes it the socket of the ComparableEndPoint(EndPoint) created next on this thread.
        protected Socket socket
        {
            get { return currentSocket; }
            set { currentSocket = value; lastSocket = value; }
        }

        public abstract void ReceiveDataLoop();

        public void SetSendTimeout(int milliseconds)
        {
            socket.SendTimeout = milliseconds;
        }

        public void SetReceiveTimeout(int milliseconds)
        {
            socket.ReceiveTimeout = milliseconds;
        }
    }

    public class ApplicationBase
    {
        protected SocketBase socket;
    }

    public class SocketReceivedData
    {
        public byte[] binaryData;
        public EndPoint endpoint;
    }

    // The other end of a connection and the socket to reach it through; equal when the addresses are equal.
    public class ComparableEndPoint
    {
        public readonly EndPoint endPoint;
        public readonly Socket socket;

        public ComparableEndPoint(EndPoint endPoint) : this(endPoint, SocketBase.lastSocket)
        {
        }

        public ComparableEndPoint(EndPoint endPoint, Socket socket)
        {
            this.endPoint = endPoint;
            this.socket = socket;
        }

        public override bool Equals(object obj)
        {
            ComparableEndPoint other = obj as ComparableEndPoint;
            return other != null && endPoint.Equals(other.endPoint);
        }

        public override int GetHashCode()
        {
            return endPoint.GetHashCode();
        }
    }

    public static class DataSender
    {
        // A datagram the other end refuses (it went away: ICMP port unreachable) is lost like any other; the peers'
        // time-outs notice a gone server or client.
        public static void Send(byte[] data, ComparableEndPoint endPoint)
        {
            try
            {
                if (endPoint.socket.Connected)
                    endPoint.socket.Send(data);
                else
                    endPoint.socket.SendTo(data, endPoint.endPoint);
            }
            catch (SocketException)
            {
            }
        }
    }

    public static class Logger
    {
        public static bool enableLogging = true;

        public static void WriteLog(object message)
        {
            if (enableLogging)
                Console.WriteLine("[NetworkBase] " + message);
        }
    }
}
