// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using System;
    using System.Threading;

    public static class Program
    {
        // dotnet run --project stubs/GameServer [port]   (127.0.0.1, port 8080 by default)
        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8080);
            server.Start();
            Console.WriteLine("Play2StayRunner server stand-in listening on udp 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
