/*
 * Runs the game as Alice in a two-player room. A second client, bob, is driven by the test, and
 * the game's handling of the other player is checked: joining, movement, chat, finishing, leaving,
 * shots, spectating, replayed view data, duplicate joins and race order. Start must run first in
 * each test; it sets game, bob and bobId and waits until the game holds a view for Bob. Every wait
 * goes through Until, which sends one of Bob's view messages on each poll. Bob's messages carry
 * his id at key 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;

// The game (Alice) in a room for two on the map, created from the menu; Bob is a second client driven by the test.
[Collection("Game")]
public class OtherPlayersTests
{
    /// <summary>
    /// game, bob and bobId are all set by Start.
    /// </summary>
    private GameRun game;
    private TestPlayer bob;
    private int bobId;

    /// <summary>
    /// Returns the game so a test can dispose it with using.
    /// </summary>
    private GameRun Start()
    {
        game = Steps.Menu();
        bob = Steps.RoomWithBob(game, out bobId);
        Until(() => Players.ContainsKey(bobId));
        return game;
    }

    // Bob's client keeps sending its (empty) view data, as a client in a room does, so that the game's receive time-out holds.
    private void Until(Func<bool> condition)
    {
        // On each poll, an empty view message goes out before the condition is checked.
        game.Until(() =>
        {
            SendView(new Message());
            return condition();
        });
    }

    private static NetworkView Me
    {
        get { return NetworkingBase.Instance.me; }
    }

    /// <summary>
    /// The other players' views, keyed by player id, read from the handler on the main camera.
    /// </summary>
    private static Dictionary<int, NetworkView> Players
    {
        get { return Camera.main.GetComponent<NetworkOperaionsHandler>().players; }
    }

    /// <summary>
    /// The transform data a view listener reads: position { x, 1, 0 } followed by the identity
    /// rotation. For example, At(30) places Bob at x 30.
    /// </summary>
    private static List<object> At(float x)
    {
        return new List<object> { new float[] { x, 1, 0 }, new float[] { 0, 0, 0, 1 } };
    }

    /// <summary>
    /// Key 12 holds the per-listener data. Listener 0 carries the transform.
    /// </summary>
    private void SendView(Message listeners)
    {
        bob.client.SendData(new Message { { 0, bobId }, { 12, listeners } }, F.UserData);
    }

    /// <summary>
    /// A rocket is started 2 units to the left of Alice's x, then aimed at the target id under key
    /// 15. The missile byte ties the start, action and end messages together.
    /// </summary>
    private void Shoot(byte missile, int target)
    {
        bob.Send(F.AbilityStartEvent, new Message { { 0, bobId }, { 14, (byte)AbilityType.Rocket }, { 2, missile }, { 11, new Message { { 0, At(Me.transform.position.x - 2) } } } });
        bob.Send(F.AbilityActionEvent, new Message { { 0, bobId }, { 14, (byte)AbilityType.Rocket }, { 2, missile }, { 15, new Message { { 0, target } } } });
    }

    [Fact]
    public void AnotherPlayerJoinsMovesChatsAndLeaves()
    {
        using (Start())
        {
            NetworkView view = Players[bobId];
            // Waits for Bob's name to appear on his view.
            Until(() => view.userNameText.text.StartsWith("Bob"));
            SendView(new Message { { 0, At(30) } });
            SendView(new Message { { 0, At(30) } });
            Until(() => Math.Abs(view.transform.position.x - 30) < 0.5f);

            EngineHost.TypeText("Canvas/Chat/Message", "hi Bob");
            EngineHost.Click("Canvas/Chat/Send");
            // Alice's typed chat reaches Bob as an Event ChatMessage with the text at key 25.
            Assert.Equal("hi Bob", (string)bob.WaitFor(T.Event, F.ChatMessage)[25]);
            bob.Send(F.ChatMessage, new Message { { 0, bobId }, { 25, "hello" } });
            Until(() => game.Shows("UserIcon(Clone)/Message/Text: hello") && game.Shows("UserIcon(Clone)/Message/Name: Bob"));

            // Bob finishes; at the end of the final countdown the game ends and the finish panel takes the chat.
            bob.Send(F.Finish, new Message { { 0, bobId }, { 27, 1 }, { 16, 500 } });
            Until(() => game.Shows("Canvas/GameEnd/Place1/UserName: Bob"));
            bob.Send(F.ChatMessage, new Message { { 0, bobId }, { 25, "gg" } });
            Until(() => game.Shows("Canvas/GameEnd/Place1/Comment/Text: gg"));

            bob.Send(F.LeaveRoom, new Message());
            // Leaving must drop Bob both from the views and from the leaderboard, leaving only
            // Alice.
            Until(() => !Players.ContainsKey(bobId) && GameManager.Instance.usersHandler.usersLeaderBoard.Count == 1);
        }
    }

    [Fact]
    public void AnotherPlayersShotAppearsAndKnocksMeBack()
    {
        using (Start())
        {
            // Bob shoots only once Alice's character is in the Normal state.
            Until(() => Me.GetComponent<Character>().state == Character.State.Normal);
            Shoot(0, Me.id);
            Until(() => UnityEngine.Object.FindObjectOfType<Missile>() != null);
            // The hit knocks Alice out and removes her Life2 icon.
            Until(() => Me.GetComponent<ExplosionReceiver>().isKnokedOut && !game.Shows("Lifes/Life2"));
            // The end message names target -1. After it, the missile has to disappear.
            bob.Send(F.AbilityEndEvent, new Message { { 0, bobId }, { 14, (byte)AbilityType.Rocket }, { 2, (byte)0 }, { 15, new Message { { 0, -1 } } } });
            Until(() => UnityEngine.Object.FindObjectOfType<Missile>() == null);
        }
    }

    [Fact]
    public void ASpectatorSwitchesBetweenThePlayers()
    {
        using (Start())
        {
            // Three hits in a row. Each waits for immortality to start and then end, so the next
            // rocket can land. The test expects the spectator controls afterwards.
            for (byte missile = 0; missile < 3; missile++)
            {
                Shoot(missile, Me.id);
                Until(() => Me.GetComponent<LifeHandler>().isImmortal);
                Until(() => !Me.GetComponent<LifeHandler>().isImmortal);
            }
            Until(() => game.Shows("Canvas/Spectator/Next"));
            SingleCamera camera = Camera.main.GetComponent<SingleCamera>();
            EngineHost.Click("Canvas/Spectator/Next");
            Until(() => game.Shows("Canvas/Spectator/Name: Bob"));
            // The spectator camera's target sits two levels below Bob's transform.
            Assert.Equal(Players[bobId].transform, camera.spectatorModePlayer.parent.parent);
            SendView(new Message { { 0, At(40) } });
            SendView(new Message { { 0, At(40) } });
            // With Bob at x 40, the test expects the camera about 5 units ahead, near x 45.
            Until(() => Math.Abs(camera.transform.position.x - 45) < 1);
            EngineHost.Click("Canvas/Spectator/Prev");
            Until(() => game.Shows("Canvas/Spectator/Name: Alice"));
        }
    }

    // What the game's NetworkView sends comes back through the JSON codec in the shapes its listeners read.
    [Fact]
    public void ViewDataRoundTripReplaysTransformAnimatorAndSounds()
    {
        using (Start())
        {
            Until(() => Me.GetComponent<Character>().state == Character.State.Normal);
            EngineHost.PressKey(KeyCode.Space);
            EngineHost.RunFrames(10);
            // Waits for Alice's own view data whose sound lists include the jump asset, sent as an
            // int.
            Message data = bob.WaitFor(T.Data, F.UserData, m => (m[12] as Message).Values.OfType<List<object>>()
                .Any(sounds => sounds.Contains((int)SoundController.AssetName.jump)));
            Message listeners = data[12] as Message;
            // Alice's data is replayed as Bob's, so Bob's view has to replay the same transform,
            // animation and sound.
            SendView(listeners);
            SendView(listeners);
            NetworkView view = Players[bobId];
            // Convert.ToSingle accepts either an int or a double, whichever the codec returned for
            // that coordinate.
            float x = Convert.ToSingle(((listeners[0] as List<object>)[0] as List<object>)[0]);
            Animator animator = view.transform.Find("ModelView/Model").GetComponent<Animator>();
            bool jumped = false;
            // jumped latches, so the Jump flag only has to be seen true on one poll, not on the
            // same poll as the other two conditions.
            Until(() => (jumped |= animator.GetBool("Jump"))
                && view.GetComponent<CharacterSoundView>().jump.GetComponent<AudioSource>().clip != null && Math.Abs(view.transform.position.x - x) < 0.1f);
        }
    }

    [Fact]
    public void ADuplicateJoinIsIgnored()
    {
        using (Start())
        {
            NetworkView view = Players[bobId];
            (NetworkingBase.Instance as NetworkClient).OnEventReceived(new Message { { 0, bobId }, { 1, "Bob" }, { 23, 2 } }, F.JoinTheRoom);
            Assert.Same(view, Players[bobId]);
            Assert.Equal(2, GameManager.Instance.usersHandler.usersLeaderBoard.Count);
        }
    }

    // The server's place for each sender (key 16) reorders the race.
    [Fact]
    public void TheRaceOrderFollowsThePlacesTheServerReports()
    {
        using (Start())
        {
            // Before any movement, Alice leads.
            Until(() => game.Shows("Text: 1. Alice\n2. Bob"));
            SendView(new Message { { 0, At(2) } });
            // Bob's latest position, x 60, moves him ahead of Alice.
            SendView(new Message { { 0, At(60) } });
            Until(() => game.Shows("Text: 1. Bob\n2. Alice"));

            // The teleport puts Alice before Bob, who faces right (model scale 1), at the teleport's x offset 2.
            SendView(new Message { { 0, At(60) } });
            Until(() => Math.Abs(Players[bobId].transform.position.x - 60) < 0.1f);
            Me.GetComponent<Character>().abilityHandler.AddAbility(AbilityType.Teleport);
            Me.GetComponent<Character>().abilityHandler.TryUseCurrentAbility();
            Until(() => Math.Abs(Me.transform.position.x - 60) < 3);
            // Bob at 60 plus the offset of 2 gives about 62, so anything beyond 61 shows Alice
            // landed in front of him.
            Assert.True(Me.transform.position.x > 61, "x " + Me.transform.position.x);
        }
    }
}
