// Job 14 (connection health) and job 15 (the Photon transport), through the example's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using NetworkBase;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Steps;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;
using Object = UnityEngine.Object;

/// <summary>
/// The "Game" collection is defined in Helpers with parallelization turned off, so these tests
/// never run at the same time as MenuTests on the single static engine world.
/// </summary>
[Collection("Game")]
public class ConnectionTests
{
    // A room for two created from the menu; bob (a second client) joins it and the race is on.
    private static GameRun Race(out TestPlayer bob)
    {
        // Menu leaves the game as Alice on the connected main menu, and RoomWithBob then creates
        // the room and waits until "2. Bob" shows; the caller owns the returned GameRun and must
        // dispose it.
        GameRun game = Menu();
        bob = RoomWithBob(game, out _);
        return game;
    }

    private static GameServer.ServerPeer Alice(GameRun game)
    {
        // The first server peer with an account whose device id is not "bob". Array.Find gives
        // null when there is none, and the tests use that null to see that the server has dropped
        // the game's peer.
        return Array.Find(game.Server.Peers, peer => peer.account != null && peer.account.deviceId != "bob");
    }

    private static string Icon
    {
        // The sprite name of the connection icon's Image; the tests compare it with "not
        // connected".
        get { return Object.FindObjectOfType<ConnectionIconView>().GetComponent<Image>().sprite.name; }
    }

    [Fact]
    public void ServerGoneInARaceRaisesConnectionLostAndShowsItsWindow()
    {
        TestPlayer bob;
        using (GameRun game = Race(out bob))
        {
            bool lost = false;
            // The handler is attached before the server stops, so a ConnectionLost raised during
            // any later frame is caught.
            NetworkingBase.Instance.OnConnectionLost += () => lost = true;
            // Stop ends the server loop and closes its socket, so from here on nothing answers the
            // game.
            game.Server.Stop();
            game.Until(() => lost && game.Shows("Canvas/ConnectionLost/Text: Connection lost"));
        }
    }

    [Fact]
    public void WithAPushPendingALostConnectionReturnsToTheMainMenu()
    {
        TestPlayer bob;
        using (GameRun game = Race(out bob))
        {
            // With a push pending, a lost connection must end on the MainMenu scene's login view
            // rather than in the connection-lost window.
            Object.FindObjectOfType<PushSettings>().PushType = PushTypeEnum.Shop;
            game.Server.Stop();
            game.Until(() => SceneManager.GetActiveScene().name == "MainMenu" && game.Shows("Canvas/LoginView/Play"));
        }
    }

    // IngameUIManager's codes: the race is left (bob sees it) and the connection-lost window shows.
    [Theory]
    [InlineData(ErrorCode.CHECKPOINT_IS_ALREADY_ACTIVE)]
    [InlineData(ErrorCode.ROOM_IS_CLOSED)]
    [InlineData(ErrorCode.GAME_ALREADY_STARTED)]
    [InlineData(ErrorCode.GAME_ALREADY_FINISHED)]
    [InlineData(ErrorCode.UNDEFINED_ERROR)]
    public void RaceErrorCodesLeaveTheRoomAndShowTheConnectionLostWindow(ErrorCode code)
    {
        TestPlayer bob;
        using (GameRun game = Race(out bob))
        {
            // The id is read while the game is still in the race, before the error arrives.
            int me = NetworkingBase.Instance.me.id;
            // SendError sends an Error message that carries only the code, with no content flag,
            // to the game's own peer.
            Alice(game).SendError(code);
            game.Until(() => game.Shows("Canvas/ConnectionLost/Text: Connection lost"));
            // Key 0 of Bob's LeaveRoom event must be the game's own id, which shows that the game
            // left the room.
            Assert.Equal(me, Convert.ToInt32(bob.WaitFor(T.Event, F.LeaveRoom)[0]));
        }
    }

    // NetworkClient's codes on the menu: not connected (icon), the disconnection window; the first two also disconnect.
    [Theory]
    [InlineData(ErrorCode.None, false)]
    [InlineData(ErrorCode.ClientIsNotExistOnServerSide, true)]
    [InlineData(ErrorCode.RoomIsNotExistOrWasDispiosed, true)]
    [InlineData(ErrorCode.DisconnectedByGameTimeout, false)]
    [InlineData(ErrorCode.DisconnectedByIdleTimeout, false)]
    public void MenuErrorCodesShowTheDisconnectionWindow(ErrorCode code, bool disconnects)
    {
        using (GameRun game = Menu())
        {
            Alice(game).SendError(code);
            game.Until(() => game.Shows("Canvas/DisconnectionWindow/Text: Connection lost") && Icon == "not connected");
            // Alice(game) is null once the server has dropped the game's peer, and that must match
            // disconnects; the Time.time > 1 term keeps the frames going until a second of game
            // time has passed, so a false expectation is checked after a wait rather than at once.
            game.Until(() => (Alice(game) == null) == disconnects && Time.time > 1);
        }
    }

    [Fact]
    public void WithoutEchoesForTenSecondsTheMenuShowsTheDisconnectionWindow()
    {
        using (GameRun game = Menu())
        {
            game.Server.Stop();
            // Time.time is game time, so the 10 to 12 second range below is measured in game
            // seconds and not on the wall clock.
            float stopped = Time.time;
            game.Until(() => game.Shows("Canvas/DisconnectionWindow/Text: Connection lost"));
            Assert.InRange(Time.time - stopped, 10, 12);
        }
    }

    // A bot (isAI) waits on the loading screen, which connects again after its time-out.
    [Fact]
    public void ABotReconnectsFromTheLoadingScreen()
    {
        using (GameRun game = Menu())
        {
            // Every CharacterSettings in the scene is marked as AI before the error arrives.
            foreach (CharacterSettings settings in Object.FindObjectsOfType(typeof(CharacterSettings)))
                settings.isAI = true;
            Alice(game).SendError(ErrorCode.DisconnectedByIdleTimeout);
            // First the game must drop the connection and sit on the loading screen; the next wait
            // then requires it to connect again by itself.
            game.Until(() => !NetworkingBase.Instance.isConnected && game.Shows("Canvas/LoadingScreeBackground/Text: Loading..."));
            game.Until(() => NetworkingBase.Instance.isConnected);
        }
    }

    // Back to the menu logs out: both ends drop the room's key (the client, and the server when the log-out reaches
    // it), and the next room is joined; quitting disconnects (the server drops the peer, bob sees the game leave).
    [Fact]
    public void BackToTheMenuLogsOutAndQuittingDisconnects()
    {
        TestPlayer bob;
        using (GameRun game = Race(out bob))
        {
            bob.Send(F.Finish, new Message { { 0, 0 }, { 27, 10 }, { 16, 100 } });
            // Bob has already reported his finish, so once the game's own race ends the GameEnd
            // screen follows.
            FinishTheRace();
            game.Until(() => game.Shows("Canvas/GameEnd/MainMenu/Text: Main menu"));
            // A fresh KeyController's starting key serves as the key held outside any room.
            byte[] initial = new KeyController().currentEncryptionKey;
            // During the race the client encrypts with the room's session key, so its key must
            // differ from the starting one.
            Assert.NotEqual(initial, Key(Get(NetworkingBase.Instance, "network", "client")));
            EngineHost.Click("Canvas/GameEnd/MainMenu");
            // The click resets the client's key at once, within the same call.
            Assert.Equal(initial, Key(Get(NetworkingBase.Instance, "network", "client")));
            // The server resets its peer's key only once the log-out reaches it, so the check is
            // waited for; SequenceEqual compares the bytes, not the array references.
            game.Until(() => initial.SequenceEqual(Key(Alice(game))) && game.Shows("Canvas/LoginView/Battery"));
            // A second room joined after the log-out shows that the reset keys still work.
            bob = RoomWithBob(game, out _);
            EngineHost.Shutdown();
            bob.WaitFor(T.Event, F.LeaveRoom);
            // After the engine shuts down, Bob sees the game leave and the server removes its
            // peer.
            game.Until(() => Alice(game) == null);
        }
    }

    /// <summary>
    /// Follows a chain of field names, each read from the value before it, for example
    /// Get(NetworkingBase.Instance, "network", "client") reads Instance.network and then that
    /// object's client. For each name it climbs base types until one declares an instance field of
    /// that name of any visibility; if no type in the chain has it, type becomes null and the next
    /// lookup throws a NullReferenceException.
    /// </summary>
    private static object Get(object target, params string[] fields)
    {
        foreach (string field in fields)
        {
            Type type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
                type = type.BaseType;
            target = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }
        return target;
    }

    // The key a peer encrypts with now.
    private static byte[] Key(object peer)
    {
        // keyController is looked up through base types, so this works on the game's client and on
        // a ServerPeer alike.
        return ((KeyController)Get(peer, "keyController")).currentEncryptionKey;
    }

    private static void FinishTheRace()
    {
        // Hits every checkpoint in list order once per lap, without moving the character; for
        // example, 3 laps and 4 checkpoints make 12 hits.
        CheckPointHandler track = GameManager.Instance.checkpointHandler;
        for (int lap = 0; lap < track.GetTotalLaps(); lap++)
            foreach (CheckPointController checkPoint in track.checkPoints)
                track.HandleCheckPointHit(checkPoint);
    }

    // A second Photon client, serviced by the test between frames.
    private class PhotonPlayer : IPhotonPeerListener
    {
        /// <summary>
        /// The peer's callbacks run only inside Service, so events and joined change only while Got
        /// or the constructor is servicing the peer.
        /// </summary>
        public readonly PhotonPeer peer;
        public readonly List<EventData> events = new List<EventData>();
        public OperationResponse joined;

        public PhotonPlayer()
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            // The connection attempt only starts here; Service must keep being called for it to
            // complete, and Got does that on every call.
            peer.Connect("localhost:5055", "Play2StayRunner");
            peer.Service();
        }

        /// <summary>
        /// Services the peer once, then looks through every event received so far. Inside Until it
        /// is called on every frame, so it also pumps the connection.
        /// </summary>
        public bool Got(byte code, Func<Message, bool> match)
        {
            peer.Service();
            return events.Exists(e => e.Code == code && match(e.Parameters));
        }

        public void DebugReturn(DebugLevel level, string message) { }
        /// <summary>
        /// Only the response to operation 1, the join sent by the test, is kept.
        /// </summary>
        public void OnOperationResponse(OperationResponse response) { if (response.OperationCode == 1) joined = response; }
        public void OnStatusChanged(StatusCode statusCode) { }
        public void OnEvent(EventData eventData) { events.Add(eventData); }
    }

    // Alone in its room, the game races once the room's wait is over.
    [Fact]
    public void OnPhotonAPlayerAloneRacesAfterTheRoomsWait()
    {
        using (GameRun game = Menu(setup: options => options.Photon = true))
        {
            Play(game);
            game.Until(() => Racing);
        }
    }

    [Fact]
    public void OnPhotonTheGameAndASecondPeerShareARoomExchangeViewDataAndFinish()
    {
        using (GameRun game = Menu(setup: options => options.Photon = true))
        {
            // The networking singleton must be the Photon implementation.
            Assert.IsType<PhotonServer>(NetworkingBase.Instance);
            Play(game);
            game.Until(() => NetworkingBase.Instance.me != null);

            var bob = new PhotonPlayer();
            bob.peer.OpCustom(0, new Message { { 1, "Bob" } }, true);
            // Operation 1 carries the active scene's name as parameter 4, and its response becomes
            // joined.
            bob.peer.OpCustom(1, new Message { { 4, SceneManager.GetActiveScene().name } }, true);
            // Any event 6 will do here; the wait also requires the game to be racing.
            game.Until(() => bob.Got(6, m => true) && Racing);
            int me = NetworkingBase.Instance.me.id, bobId = (int)bob.joined.Parameters[0];
            // Parameter 13 of the join response maps player ids to tables whose key 1 holds a
            // name, and the game's own entry must read "Alice".
            Assert.Equal("Alice", ((Message)((Message)bob.joined.Parameters[13])[(byte)me])[1]);
            Assert.True(game.Shows("2. Bob"));

            // A position of three floats with x at 30, and a rotation of four floats (0, 0, 0, 1
            // is the identity quaternion).
            var position = new List<object> { new float[] { 30, 1, 0 }, new float[] { 0, 0, 0, 1 } };
            bob.peer.OpCustom(5, new Message { { 12, new Message { { 0, position } } } }, true);
            NetworkView bobView = Camera.main.GetComponent<NetworkOperaionsHandler>().players[bobId];
            // The threshold of 29 leaves a margin below the sent 30. In the same wait Bob must
            // also receive an event 2 from the game, with the game's id at key 0 and view data at
            // key 12.
            game.Until(() => bobView.transform.position.x > 29 && bob.Got(2, m => (int)m[0] == me && m.ContainsKey(12)));

            // Operation 11 with Bob's id must mark his view's PlayerInfo as finished.
            bob.peer.OpCustom(11, new Message { { 0, bobId } }, true);
            game.Until(() => bobView.GetComponent<PlayerInfo>().IsFinished);
            FinishTheRace();
            // Once the game's own race is done, Bob must receive event 9 with the game's id at key
            // 0.
            game.Until(() => bob.Got(9, m => (int)m[0] == me));
        }
    }
}
