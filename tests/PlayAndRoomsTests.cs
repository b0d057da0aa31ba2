/*
 * Drives the game from its main menu against its own server, with a second TestPlayer client named
 * Bob. Covers Play joining a random room and the energy check, creating rooms, listing them and
 * joining with a password, the rooms list after the menu reloads, and resolving the server host
 * name. Racing checks the scene, Steps.Racing and the player count. Names sorts user names so that
 * join order does not matter. RoomOf has Bob log in, create a password room and take the returned
 * token as his session key, as the game's own client does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using NetworkBase.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Message = System.Collections.Generic.Dictionary<byte, object>;

// Jobs 2 (play a random map) and 3 (rooms), through the example's main menu.
[Collection("Game")]
public class PlayAndRoomsTests
{
    /// <summary>
    /// Every room in these tests uses this map.
    /// </summary>
    private const string Map = "Meadow";

    private static bool Racing(string scene, int players)
    {
        // All three must hold: the map scene is active, the race is on, and exactly the given
        // number of players are on the leaderboard.
        return SceneManager.GetActiveScene().name == scene && Steps.Racing && GameManager.Instance.usersHandler.usersLeaderBoard.Count == players;
    }

    private static string[] Names()
    {
        return GameManager.Instance.usersHandler.usersLeaderBoard.Select(p => p.UserName).OrderBy(n => n).ToArray();
    }

    // A second player, logged in.
    private static TestPlayer Bob(GameRun game)
    {
        var bob = new TestPlayer(game.Server.Port, "bob-device");
        bob.Login("Bob");
        return bob;
    }

    // A second player's room with a password, as its own client creates it.
    private static TestPlayer RoomOf(GameRun game, string name, string password)
    {
        TestPlayer bob = Bob(game);
        // Keys used: 5 is max players, 6 is the map, 7 is the password, 8 is the name. The rooms
        // listing returns the same keys.
        bob.Send(DataContentFlag.CreateRoom, new Message { { 5, 2 }, { 6, Map }, { 7, password }, { 8, name } });
        // The token at key 21 arrives as a JSON list; ToBytes turns it back into the bytes the
        // session key is derived from.
        bob.client.InitSessionKey(DataHandler.ToBytes(bob.WaitFor(MessageTypeFlag.Service, DataContentFlag.CreateOrJoinRoom)[21]));
        return bob;
    }

    [Fact]
    public void PlayJoinsTheRandomRoomWithThoseAlreadyInItAndTheRaceStarts()
    {
        using (var game = Steps.Menu())
        {
            // With at most 2 players, the room is full once Alice joins Bob, so the race can
            // start.
            Object.FindObjectOfType<RoomSettings>().maxPlayers = 2;
            var bob = new TestPlayer(game.Server.Port, "bob-device");
            // Bob waits in a room before Alice presses Play, so the random room Alice lands in is
            // his.
            bob.Join("Bob", Map);

            EngineHost.TypeText("Canvas/LoginView/UserName", "Alice");
            Steps.Play(game);
            game.Until(() => game.Shows("Canvas/LoadingText: Loading..."));
            game.Until(() => Racing(Map, 2));

            Assert.Equal(new[] { "Alice", "Bob" }, Names());
            Assert.True(NetworkingBase.Instance.me.IsMine);
            // Bob is told of Alice's arrival, with her name at key 1, and then that the room is
            // ready.
            Assert.Equal("Alice", bob.WaitFor(MessageTypeFlag.Event, DataContentFlag.JoinTheRoom)[1]);
            bob.WaitFor(MessageTypeFlag.Event, DataContentFlag.RoomIsReady);
            // The test expects 4 energy left after this one Play.
            Assert.Equal(4, GameEnergyManager.currentEnergy);
        }
    }

    [Fact]
    public void WithoutEnergyPlayShowsTheWindowAndStaysOnTheMenu()
    {
        using (var game = Steps.Menu())
        {
            // Setting the full restore an hour ahead leaves the player short of energy, as the
            // test expects.
            PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddHours(1);
            Assert.False(game.Shows("Not enough energy"));
            EngineHost.Click("Canvas/LoginView/Play");
            EngineHost.RunFrames(10);
            Assert.True(game.Shows("Canvas/InsufficienceEnergyWindow/Text: Not enough energy"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            EngineHost.Click("Canvas/InsufficienceEnergyWindow/Close");
            Assert.False(game.Shows("Not enough energy"));
        }
    }

    [Fact]
    public void ARoomTheGameCreatesIsListedToASecondClientAndJoinedByIt()
    {
        using (var game = Steps.Menu())
        {
            // Click returns whether it hit a button; this checks that the lobby opens and Back
            // closes it.
            Assert.True(EngineHost.Click("Canvas/LoginView/Lobby") && EngineHost.Click("Canvas/Lobby/Back"));
            EngineHost.Click("Canvas/LoginView/CreateRoom");
            EngineHost.TypeText("Canvas/CreateRoom/Name", "Den");
            EngineHost.TypeText("Canvas/CreateRoom/Password", "pw");
            EngineHost.TypeText("Canvas/CreateRoom/Players", "2");
            EngineHost.Click("Canvas/CreateRoom/Create");
            game.Until(() => SceneManager.GetActiveScene().name == Map && NetworkingBase.Instance.me != null);

            TestPlayer bob = Bob(game);
            bob.Send(DataContentFlag.GetRoomsList, new Message { { 6, Map } });
            Message list = bob.WaitFor(MessageTypeFlag.Event, DataContentFlag.GetRoomsList);
            // Single fails unless the list holds exactly one room entry. Its key is the room id.
            KeyValuePair<byte, object> room = list.Single(r => r.Value is Message);
            var properties = (Message)room.Value;
            // Numbers go through Convert.ToInt32, so the comparison does not depend on the numeric
            // type the codec returns. Key 4 holds 1, the player already inside.
            Assert.Equal(new object[] { 1, 2, "pw", "Den" }, new[] { properties[4], properties[5], properties[7], properties[8] }.Select(v => v is string ? v : Convert.ToInt32(v)));

            // Joining uses the listed room id at key 9 and the password at key 7.
            bob.Send(DataContentFlag.JoinTheRoom, new Message { { 9, (int)room.Key }, { 7, "pw" } });
            bob.WaitFor(MessageTypeFlag.Service, DataContentFlag.CreateOrJoinRoom);
            game.Until(() => Racing(Map, 2));
            Assert.Contains("Bob", Names());
        }
    }

    // The button shows no password; the game checks the typed one against the listed one. A wrong one joins nothing and
    // leaves the player at the rooms list, the room's own then joins the room.
    [Fact]
    public void TheGameJoinsAListedRoomWithItsPasswordButNotWithAWrongOne()
    {
        using (var game = Steps.Menu())
        {
            TestPlayer bob = RoomOf(game, "Den", "pw");
            var errors = new List<string>();
            // Collects any exception logged while the rooms list is being built.
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            EngineHost.Click("Canvas/LoginView/Rooms");
            // The button text holds the room's name, its id and its fill 1/2, but not its
            // password.
            game.Until(() => game.Shows("Canvas/FindRoom/Rooms/JoinRoomButton(Clone)/Text: name: Den roomId: 1  1/2 "));
            EngineHost.RunFrames(5);
            Assert.Empty(errors);
            Assert.False(game.Shows("pw"));

            EngineHost.TypeText("Canvas/FindRoom/Password", "wrong");
            EngineHost.Click("Canvas/FindRoom/Rooms/JoinRoomButton(Clone)");
            EngineHost.RunFrames(10);
            // With the wrong password, the game stays on the main menu.
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            EngineHost.TypeText("Canvas/FindRoom/Password", "pw");
            EngineHost.Click("Canvas/FindRoom/Rooms/JoinRoomButton(Clone)");
            game.Until(() => Racing(Map, 2));
            // The game's player appears under whatever name PlayerInfoKeeper holds, since no name
            // was typed.
            Assert.Equal(new[] { "Bob", PlayerInfoKeeper.userName }.OrderBy(n => n), Names());
            bob.WaitFor(MessageTypeFlag.Event, DataContentFlag.RoomIsReady);
        }
    }

    // The menu loaded again (the push emulation reloads it): its new rooms list shows the room once, the old list gets none.
    [Fact]
    public void ARoomsListOfTheMenuLoadedAgainShowsTheRoomOnce()
    {
        using (var game = Steps.Menu())
        {
            RoomOf(game, "Den", "pw");
            EngineHost.Click("Canvas/LoginView/Rooms");
            game.Until(() => game.Shows("JoinRoomButton(Clone)/Text: name: Den"));
            EngineHost.Click("Canvas/FindRoom/Back");
            // PushEmulation passes through LoadScene before MainMenu loads again.
            EngineHost.Click("Canvas/LoginView/PushEmulation");
            game.Until(() => SceneManager.GetActiveScene().name == "LoadScene");
            game.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && game.Shows("Canvas/LoginView/Rooms"));
            EngineHost.Click("Canvas/LoginView/Rooms");
            game.Until(() => game.Shows("JoinRoomButton(Clone)/Text: name: Den"));
            EngineHost.RunFrames(10);
            // Only one room button is on screen after the reload.
            Assert.Single(EngineHost.ScreenTexts(), line => line.Contains("JoinRoomButton(Clone)/Text"));
        }
    }

    [Fact]
    public void FindServerTurnsTheServerNameIntoAnAddress()
    {
        // The server is given by host name; the test expects the resolved address 127.0.0.1.
        using (var game = new GameRun(null, options => options.ServerHost = "localhost"))
        {
            game.Until(() => Singleton<NetworkingBase>.Instance != null && Singleton<NetworkingBase>.Instance.isConnected);
            Assert.Equal("127.0.0.1", Object.FindObjectOfType<ServersListSettings>().currentServerIP);
        }
    }
}
