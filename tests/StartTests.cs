/*
 * Starts the game without a race and checks its network side. The first test waits for the main
 * menu's charge and coin texts and a live connection. The second pings a local UDP socket and
 * turns the callback into a task.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void StartReachesTheConnectedMainMenuWithEnergyAndCoins()
    {
        using (var game = new GameRun())
        {
            game.Until(() => game.Shows("Canvas/LoginView/Battery/Charges/Text: 5") && game.Shows("Canvas/LoginView/Coins/Text: 0"));
            game.Until(() => Singleton<NetworkingBase>.Instance.isConnected);
        }
    }

    // The ping of a server that does not answer its empty datagram reports -1 once its receive time-out has passed.
    [Fact]
    public void APingWithoutAnAnswerReportsMinusOne()
    {
        using (var game = new GameRun())
        using (var silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            // The target socket is bound to a free loopback port and never reads or replies. The
            // 3000 ms wait bounds the test if the callback never comes.
            game.Until(() => Singleton<NetworkingBase>.Instance != null);
            var ping = new TaskCompletionSource<double>();
            Singleton<NetworkingBase>.Instance.Ping("127.0.0.1", ((IPEndPoint)silent.Client.LocalEndPoint).Port, ping.SetResult);
            Assert.True(ping.Task.Wait(3000));
            Assert.Equal(-1, ping.Task.Result);
        }
    }
}
