// Test helpers: a second player as a bare GameClient, and the game started through the example's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Client;
using NetworkBase;
using NetworkBase.Serialization;
using UnityEngine;
using Xunit;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using Entry = System.Tuple<NetworkBase.Serialization.MessageTypeFlag, NetworkBase.Serialization.DataContentFlag, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;

// The engine stand-in is one static world: the game's tests run one at a time.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

// GameClient + listener as NetworkClient drives them; Proceed runs the callbacks.
public class TestPlayer : INetworkPeerListener
{
    public GameClient client = new GameClient();
    private readonly List<Entry> inbox = new List<Entry>();
    /// <summary>
    /// Static so that ids stay unique across every TestPlayer in the process.
    /// </summary>
    private static int lastId;

    public TestPlayer(int port, string deviceId)
    {
        client.InitializeSocket(this, "127.0.0.1", port, DataSerializationFlag.JSON);
        Send(F.Connect, new Message { { 3, deviceId }, { 40, false } });
    }

    public void OnDataReceived(object data, F flag) { inbox.Add(new Entry(T.Data, flag, data)); }
    public void OnErrorReceived(object data, F flag) { inbox.Add(new Entry(T.Error, flag, data)); }
    public void OnEventReceived(object data, F flag) { inbox.Add(new Entry(T.Event, flag, data)); }
    public void OnServiceMessageReceived(object data, F flag) { inbox.Add(new Entry(T.Service, flag, data)); }
    public void OnWarningReceived(object data, F flag) { inbox.Add(new Entry(T.Warning, flag, data)); }

    public void Send(F flag, Message message)
    {
        // The "c" prefix keeps these ids apart from the server's "s" ids.
        string id = "c0:" + Interlocked.Increment(ref lastId);
        message[(byte)ParameterCode.MessageID] = id;
        client.SendEvent(message, flag, id);
    }

    // The first match; it and all before it are consumed.
    public Message WaitFor(T type, F flag, Func<Message, bool> match = null)
    {
        DateTime deadline = DateTime.Now.AddSeconds(5);
        while (DateTime.Now < deadline)
        {
            client.Proceed();
            int index = inbox.FindIndex(m => m.Item1 == type && m.Item2 == flag && (match == null || match(m.Item3 as Message)));
            if (index >= 0)
            {
                Message found = inbox[index].Item3 as Message;
                // Earlier messages are dropped too, so a later WaitFor for one of them times out.
                inbox.RemoveRange(0, index + 1);
                return found;
            }
            Thread.Sleep(5);
        }
        throw new TimeoutException(type + " " + flag);
    }

    public void Login(string name)
    {
        Send(F.Login, new Message { { 1, name }, { 23, 2 } });
        Assert.Equal(name, (string)WaitFor(T.Service, F.Login)[1]);
    }

    public int Join(string name, string map = "Track_Test")
    {
        Login(name);
        Send(F.JoinRandomRoom, new Message { { 5, 2 }, { 6, map } });
        Message response = WaitFor(T.Service, F.CreateOrJoinRoom);
        // The room's session key must be set before any encrypted room traffic.
        client.InitSessionKey(DataHandler.ToBytes(response[21]));
        return Convert.ToInt32(response[0]);
    }

    public void Buy(string sku)
    {
        Send(F.BeginPurchase, new Message());
        byte[] token = DataHandler.ToBytes(WaitFor(T.Service, F.InitPurchase)[22]);
        Message purchase = new Message { { 38, (int)PurchaseType.NonConsumable }, { 37, sku } };
        // The purchase key derives from the token of this purchase's InitPurchase, so the two
        // steps cannot be reordered.
        Send(F.EndPurchase, new Message { { 35, DataHandler.SerializePurchaseData(purchase, new KeyController().GeneratePurchaseKey(token)) } });
    }
}

// The server stand-in on a free port and the game from its first scene, as example/ composes it.
public sealed class GameRun : IDisposable
{
    public readonly GameServer.Server Server = new GameServer.Server(0);
    public readonly string PrefsFile;

    // The client's socket callbacks run on the thread pool, whose new threads come one each half second: at twenty
    // frames a millisecond, a wait of that kind outlasts the game's ten-second receive time-out.
    static GameRun()
    {
        ThreadPool.SetMinThreads(64, 64);
    }

    public GameRun(string prefsFile = null, Action<Example.Options> setup = null)
    {
        EngineHost.Reset();
        foreach (ButtonsEnum button in Enum.GetValues(typeof(ButtonsEnum)))
            MobileInputManager.OnButtonUpAction(button); // an on-screen button held when an earlier game ended stays held
        Server.Start();
        // A new prefs file for each run unless one is given, so no saved state carries over.
        // Dispose deletes it in both cases.
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        var options = new Example.Options { ServerPort = Server.Port, PrefsFile = PrefsFile };
        // Runs after the defaults, so setup may replace the port or prefs file.
        setup?.Invoke(options);
        Example.Scenes.RegisterAll(options);
        EngineHost.LoadFirstScene(Example.Scenes.StartScene);
    }

    // Frames about twenty times faster than the clock once connected, so that the server's answers arrive in game time;
    // at the clock's pace until then, as the menu gives the first connection one second.
    public void Until(Func<bool> condition, double seconds = 20)
    {
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < deadline, "time-out");
            EngineHost.Step();
            // The 1 ms and 20 ms sleeps are what set the two frame paces.
            Thread.Sleep(NetworkingBase.Instance != null && NetworkingBase.Instance.isConnected ? 1 : 20);
        }
    }

    public bool Shows(string text)
    {
        return EngineHost.ScreenTexts().Any(line => line.Contains(text));
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Server.Stop();
        File.Delete(PrefsFile);
    }
}

// Steps the game's tests share.
public static class Steps
{
    // Past the tutorial, as Alice, on the connected main menu.
    public static GameRun Menu(string prefsFile = null, Action<Example.Options> setup = null)
    {
        var game = new GameRun(prefsFile, setup);
        // Set before any frame runs, so the menu opens past the tutorial under this name.
        PlayerInfoKeeper.tutorial = true;
        PlayerInfoKeeper.userName = "Alice";
        // The menu counts as ready only when five charges show and the client is connected.
        game.Until(() => game.Shows("Canvas/LoginView/Battery/Charges/Text: 5") && NetworkingBase.Instance.isConnected);
        return game;
    }

    // Play on the menu, then Play in the boosters scene.
    public static void Play(GameRun game)
    {
        EngineHost.Click("Canvas/LoginView/Play");
        game.Until(() => game.Shows("Canvas/Play/Text: Play"));
        EngineHost.Click("Canvas/Play");
    }

    // A room for two created from the menu; bob (a second client) joins it.
    public static TestPlayer RoomWithBob(GameRun game, out int bobId)
    {
        EngineHost.Click("Canvas/LoginView/CreateRoom");
        EngineHost.Click("Canvas/CreateRoom/Create");
        game.Until(() => NetworkingBase.Instance.me != null);
        // The device "bob" is what Alice() excludes.
        var bob = new TestPlayer(game.Server.Port, "bob");
        bob.WaitFor(T.Service, F.Connect);
        bobId = bob.Join("Bob", "Meadow");
        game.Until(() => game.Shows("2. Bob"));
        return bob;
    }

    public static bool Racing
    {
        // False while no race scene is loaded, because GameManager.Instance is null then.
        get { return GameManager.Instance != null && GameManager.Instance.gameState == GameManager.GameState.ActiveGame; }
    }

    public static Character Me
    {
        get { return NetworkingBase.Instance != null && NetworkingBase.Instance.me != null ? NetworkingBase.Instance.me.GetComponent<Character>() : null; }
    }
}
