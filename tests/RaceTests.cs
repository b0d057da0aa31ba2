/*
 * Drives the race scene frame by frame through the engine host and checks what the game, its
 * screen and the test server show. Each test gets a running race from Race, then moves the local
 * runner with simulated keys in Run or by teleporting it with Put. The tests share static game
 * state through Steps, GameManager and the runner, so they sit in the "Game" xUnit collection,
 * which runs its tests one after another and not in parallel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;
using static Steps;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;

// The race on the example's map "Meadow": spawn x 2, ability spawn 15, crate 25, CP0 40, stamina 60, life 95, CP1 120, CP2 0.
[Collection("Game")]
public class RaceTests
{
    /// <summary>
    /// Fetched from the game manager on every access, so it always refers to the checkpoint handler
    /// of the scene loaded at that moment.
    /// </summary>
    private static CheckPointHandler Track
    {
        get { return GameManager.Instance.checkpointHandler; }
    }

    // Past the tutorial: Play, BoostersBuy's Play, the race on (alone in the room unless bob joined first).
    private static GameRun Race(Action<GameRun> beforePlay = null)
    {
        // The optional callback runs after the menu is reached and before Play, so a test can
        // change room settings or add a second player before the race starts. The caller owns the
        // returned run and disposes it.
        GameRun game = Menu();
        beforePlay?.Invoke(game);
        Play(game);
        game.Until(() => Racing);
        return game;
    }

    // The player's keys, frame by frame: Space at a wall (wall jump back), DownArrow before the crate (slide).
    private static void Run(Func<bool> until, bool slideAtCrate = true)
    {
        // The stop condition is checked before each frame, so a condition that is already true
        // returns without stepping. The 5000-frame assert turns a runner that never reaches its
        // goal into a failure instead of a hang.
        for (int frame = 0; !until(); frame++)
        {
            Assert.True(frame < 5000, "time-out");
            // Space is pressed only in frames where the runner touches a wall.
            if (Me.collisionMeshType == CollisionDetectionHandler.MeshType.Wall)
                EngineHost.PressKey(KeyCode.Space);
            // toCrate is the signed gap to the crate at x 25, and multiplied by the facing it is
            // positive only while approaching. At x 23 facing 1 it gives 2, so the runner slides.
            // At x 27 facing 1 it gives -2, already past, so no key is pressed. At x 27 facing -1
            // it gives 2 again.
            float toCrate = 25 - Me.transform.position.x;
            if (slideAtCrate && Math.Abs(toCrate) < 3 && toCrate * Me.direction > 0)
                EngineHost.PressKey(KeyCode.DownArrow);
            EngineHost.Step();
            Thread.Sleep(1); // as GameRun.Until: the server's answers keep up with game time
        }
    }

    private static void Put(float x)
    {
        // Moves the runner straight to x at height 0.85 and z 0, and the following frames continue
        // from there.
        Me.transform.position = new Vector3(x, 0.85f, 0);
    }

    private static int Lifes()
    {
        // Reads the private instance field of LifeHandler by reflection, because the tests need
        // the exact life count.
        return (int)typeof(LifeHandler).GetField("lifes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Me.GetComponent<LifeHandler>());
    }

    [Fact]
    public void TwoLapsFromTheKeysReachTheFinishPanelWithPlaceScoreAndCoins()
    {
        using (var game = Race())
        {
            // Four energy charges are expected once the race has started.
            Assert.Equal(4, GameEnergyManager.currentEnergy);
            // The first Run stops when the lap counter reaches 1. The second keeps the same keys
            // until the game state is Finished, which covers the second lap.
            Run(() => Track.GetCurrentLap() == 1);
            Run(() => GameManager.Instance.gameState == GameManager.GameState.Finished);
            // Alone in the room the runner is first, so first place on the end panel must show a
            // score of 10, the player's name and 100 coins. Until waits because the panel fills in
            // after the finish.
            game.Until(() => game.Shows("Canvas/GameEnd/Place1/Score: 10"));
            Assert.True(game.Shows("Canvas/GameEnd/Place1/UserName: Alice") && game.Shows("Canvas/GameEnd/Place1/Text: 100"));
            // The server's only peer must have finish order 0, and its account balance is polled
            // until the 100 coins arrive.
            Assert.Equal(0, game.Server.Peers[0].finishOrder);
            game.Until(() => game.Server.Peers[0].account.coins == 100);
            // After 600 more frames the connection-lost text must still be absent.
            EngineHost.RunFrames(600);
            Assert.False(game.Shows("Canvas/ConnectionLost/Text"));
        }
    }

    [Fact]
    public void TheLifePointRestoresLivesAndThreeCrateHitsDisqualifyTheLonePlayerAndEndTheGame()
    {
        using (var game = Race())
        {
            // From x 20 without sliding, the runner hits the crate at x 25 and drops from three
            // lives to two, then runs on to regain one.
            Put(20);
            Run(() => Lifes() == 2, slideAtCrate: false);
            Run(() => Lifes() == 3, slideAtCrate: false); // the life point, x 95
            Assert.True(game.Shows("Canvas/InGameUI/Lifes/Life2: <3"));
            // Each pass restarts at x 20 and waits for one life fewer: 2, then 1, then 0. The
            // matching icon, Life2, then Life1, then Life0, must be gone. The 160 frames wait out
            // the immortality after a hit: at 25 frames per 0.5 s that is 3.2 s, past the 3 s.
            for (int hit = 1; hit <= 3; hit++)
            {
                Put(20);
                Run(() => Lifes() == 3 - hit, slideAtCrate: false);
                Assert.False(game.Shows("Canvas/InGameUI/Lifes/Life" + (3 - hit)));
                EngineHost.RunFrames(160);
            }
            // The leaderboard's single entry is disqualified at once, while the server's peer flag
            // arrives later, so the test polls for it.
            Assert.True(GameManager.Instance.usersHandler.usersLeaderBoard[0].IsPlayerDisqualified);
            game.Until(() => game.Server.Peers[0].isDisqualified);
            // The disqualified runner is first shown the spectator view, then the end panel's main
            // menu button once the game ends.
            Assert.True(game.Shows("Canvas/Spectator/Next/Text: Next"));
            game.Until(() => game.Shows("Canvas/GameEnd/MainMenu/Text: Main menu"));
        }
    }

    [Fact]
    public void AnAbilityPickedUpIsFiredFromItsButtonAndItsStartReachesTheOtherPlayer()
    {
        TestPlayer bob = null;
        // The room is opened to two players, and the second test player joins the same map before
        // Play, so someone is there to receive the broadcast.
        using (var game = Race(g =>
        {
            UnityEngine.Object.FindObjectOfType<RoomSettings>().maxPlayers = 2;
            bob = new TestPlayer(g.Server.Port, "bob-device");
            bob.Join("Bob", "Meadow");
        }))
        {
            // Runs until an ability has been picked up, with the ability spawn at x 15 on the way,
            // and keeps its type.
            Run(() => Me.abilityHandler.usersCurrentAbility != AbilityType.None);
            AbilityType type = Me.abilityHandler.usersCurrentAbility;
            EngineHost.Click("Canvas/InGameUI/Ability");
            // The message the second player gets for the ability start must hold the fired type
            // under key 14. Convert accepts whatever numeric type deserialization produced.
            Message start = bob.WaitFor(T.Event, F.AbilityStartEvent);
            Assert.Equal((int)type, Convert.ToInt32(start[14]));
        }
    }

    [Fact]
    public void CheckpointsCountOnlyInOrderIntoLapsDistanceAndPowerupsFollowThem()
    {
        using (var game = Race())
        {
            List<CheckPointController> cps = Track.checkPoints;
            // The track is 476 long, two laps of 238, and distance counts from the spawn at x 2,
            // so x 30 gives 28.
            Assert.Equal(476, Me.trackLenght);
            Put(30);
            Assert.Equal(28, Me.currentDistance);
            // Hitting CP1 while CP0 is owed is ignored, so the current checkpoint stays 0.
            Track.HandleCheckPointHit(cps[1]);
            Assert.Equal(0, Track.GetCurrentCheckPoint());

            // A spawn point taken is back with the next lap.
            Collider stamina = UnityEngine.Object.FindObjectOfType<StaminaSpawnPoint>().GetComponent<Collider>();
            // CP0 counts. At x 60, two frames let the stamina pickup trigger and disable its
            // collider.
            Track.HandleCheckPointHit(cps[0]);
            Put(60);
            EngineHost.RunFrames(2);
            Assert.False(stamina.enabled);
            // CP2 hit out of turn is ignored. CP1 and then CP2 close the first lap, and the taken
            // spawn point is enabled again.
            Track.HandleCheckPointHit(cps[2]);
            Track.HandleCheckPointHit(cps[1]);
            Track.HandleCheckPointHit(cps[2]);
            Assert.Equal(1f, Track.GetCurrentLap());
            Assert.True(stamina.enabled);
            // Back at the spawn after one lap, the distance is one full lap, 238, and the race is
            // not over.
            Put(2);
            Assert.Equal(238, Me.currentDistance);
            Assert.False(GameManager.Instance.isFinished);

            // Taken back past the last checkpoint (x 0) before it is hit, as a teleport does: it is still the one owed.
            Track.HandleCheckPointHit(cps[0]);
            // CP0 and CP1 of the second lap count, which leaves CP2 owed. x -3 lies just behind
            // CP2 at x 0.
            Track.HandleCheckPointHit(cps[1]);
            Put(-3);
            Track.RecalculateCurrentCheckPoint();
            Assert.Equal(2, Track.GetCurrentCheckPoint());
            // With CP2 owed, the loop's CP2 hit closes the second lap, sets the finished flag and
            // leaves the distance at the full 476.
            foreach (CheckPointController cp in cps)
                Track.HandleCheckPointHit(cp);
            Assert.True(GameManager.Instance.isFinished);
            Assert.Equal(476, Me.currentDistance);
            game.Until(() => game.Shows("Canvas/GameEnd/Place1/UserName: Alice"));
        }
    }

    [Fact]
    public void TheShieldFromTheManaPointBreaksTheCrateBeforeTheCrateCostsALife()
    {
        using (var game = Race())
        {
            // From x 44 the runner gets 10 frames, then LeftArrow turns it toward the crate at x
            // 25 and E is pressed before it runs left without sliding.
            Put(44);
            EngineHost.RunFrames(10); // past the mana point, x 45
            EngineHost.PressKey(KeyCode.LeftArrow);
            EngineHost.PressKey(KeyCode.E);
            // Getting below x 20 means the crate was crossed. The crate object must be gone and
            // all three lives kept.
            Run(() => Me.transform.position.x < 20, slideAtCrate: false);
            Assert.Null(GameObject.Find("Crate"));
            Assert.Equal(3, Lifes());
        }
    }

    [Fact]
    public void LauncherAmmoAndFireRateLimitTheShots()
    {
        using (var game = Race())
        {
            AbilityHandler abilities = Me.abilityHandler;
            // A rocket gives three shots and blocks taking another ability while any are left.
            abilities.AddAbility(AbilityType.Rocket);
            Assert.Equal(3, abilities.usersAbilityCount);
            Assert.False(abilities.canTakeNewAbility);
            // Two uses in the same frame fire only once. After 26 frames the third use fires,
            // leaving 1.
            abilities.TryUseCurrentAbility();
            abilities.TryUseCurrentAbility();
            Assert.Equal(2, abilities.usersAbilityCount);
            EngineHost.RunFrames(26);
            abilities.TryUseCurrentAbility();
            Assert.Equal(1, abilities.usersAbilityCount);
            // Adding the same ability on top of one remaining shot adds three, making 4.
            abilities.AddAbility(AbilityType.Rocket);
            Assert.Equal(4, abilities.usersAbilityCount);
            // Four shots, each after 26 frames, empty the launcher. The ability then returns to
            // None and a new one can be taken.
            for (int shot = 0; shot < 4; shot++)
            {
                EngineHost.RunFrames(26);
                abilities.TryUseCurrentAbility();
            }
            Assert.True(abilities.canTakeNewAbility);
            Assert.Equal(AbilityType.None, abilities.usersCurrentAbility);
        }
    }

    [Fact]
    public void CratesJumpsStaminaAndImmortalityFollowTheRunnersState()
    {
        using (var game = Race())
        {
            // Crates: a run or a jump into this one stuns; a slide or a sprint breaks it.
            var crate = new CrateConfig
            {
                conditionToStun = new List<StunConditionType> { StunConditionType.Run, StunConditionType.Jump },
                conditionsToDestroy = new List<DestroyConditionType> { DestroyConditionType.Tackle, DestroyConditionType.Sprint }
            };
            CrateCollisionHandler crates = Me.GetComponent<CrateCollisionHandler>();
            ExplosionReceiver knock = Me.GetComponent<ExplosionReceiver>();
            TacklingHandler slide = Me.GetComponent<TacklingHandler>();
            // Each check passes the crate config and a contact point at x 31. It returns false on
            // a stun, where the runner is knocked out and drops from 3 lives to 2, and true when
            // the crate breaks.
            Put(30);
            Assert.False(crates.CanRecieveObstacleInteraction(crate, new Vector3(31, 1, 0)));
            Assert.True(Me.isKnockedOut);
            Assert.Equal(2, Lifes());
            // The knockout flag is cleared by hand before the next case, so each check starts from
            // an upright runner. Mesh type Air makes the runner count as jumping.
            knock.isKnokedOut = false;
            Me.collisionMeshType = CollisionDetectionHandler.MeshType.Air;
            Assert.False(crates.CanRecieveObstacleInteraction(crate, new Vector3(31, 1, 0)));
            Assert.True(Me.isKnockedOut);
            knock.isKnokedOut = false;
            Me.collisionMeshType = CollisionDetectionHandler.MeshType.Ground;
            // A ground slide breaks the crate. With the slide flag cleared, the Fast state counts
            // as a sprint and also breaks it, with no knockout.
            slide.isTackle = true;
            Assert.True(crates.CanRecieveObstacleInteraction(crate, new Vector3(31, 1, 0)));
            slide.isTackle = false;
            Me.state = Character.State.Fast;
            Assert.True(crates.CanRecieveObstacleInteraction(crate, new Vector3(31, 1, 0)));
            Assert.False(Me.isKnockedOut);

            // Immortality: no life is lost for 3 s after a hit, and the others are told.
            Me.GetComponent<LifeHandler>().DecreaseLifeCount();
            Assert.Equal(2, Lifes());
            EngineHost.RunFrames(1);
            Assert.NotNull(Me.transform.Find("Immortality(Clone)"));

            // Stamina: spent while sprinting, restored while running and by the stamina spawn point.
            SprintHandler sprint = Me.GetComponent<SprintHandler>();
            // At x 28, 25 frames of LeftShift (0.5 s) switch to Fast and spend stamina down to
            // about 85. 25 frames after release the state is Normal and stamina has climbed to
            // about 90. The stamina point at x 60 refills it to exactly 100.
            Put(28);
            EngineHost.HoldKey(KeyCode.LeftShift);
            EngineHost.RunFrames(25);
            Assert.Equal(Character.State.Fast, Me.state);
            Assert.InRange(sprint.currStamina, 84f, 86f);
            EngineHost.ReleaseKey(KeyCode.LeftShift);
            EngineHost.RunFrames(25);
            Assert.Equal(Character.State.Normal, Me.state);
            Assert.InRange(sprint.currStamina, 89f, 91f);
            Put(60);
            EngineHost.RunFrames(2);
            Assert.Equal(100f, sprint.currStamina);
            // A direction key held sprints after the long-press time, 0.5 s (25 frames), not before.
            Put(28);
            // 20 frames of RightArrow are under the 25-frame long press, so the state is still
            // Normal. At 30 frames it is past it, so the state is Fast.
            EngineHost.HoldKey(KeyCode.RightArrow);
            EngineHost.RunFrames(20);
            Assert.Equal(Character.State.Normal, Me.state);
            EngineHost.RunFrames(10);
            Assert.Equal(Character.State.Fast, Me.state);
            EngineHost.ReleaseKey(KeyCode.RightArrow);

            // Jumps: a second one in the air, no third.
            Put(28);
            JumpHandler jumps = Me.GetComponent<JumpHandler>();
            // 15 frames after the first press the state is FirstJump, and a press in the air gives
            // SecondJump.
            EngineHost.PressKey(KeyCode.Space);
            EngineHost.RunFrames(15);
            Assert.Equal(JumpHandler.JumpStateEnum.FirstJump, jumps.currentJumpState);
            EngineHost.PressKey(KeyCode.Space);
            EngineHost.RunFrames(1);
            Assert.Equal(JumpHandler.JumpStateEnum.SecondJump, jumps.currentJumpState);
            EngineHost.RunFrames(14);
            // The vertical speed is stored 14 frames into the second jump. A third press must not
            // lift the runner, so one frame later the speed is lower.
            float falling = Me.movementVector.y;
            EngineHost.PressKey(KeyCode.Space);
            EngineHost.RunFrames(1);
            Assert.True(Me.movementVector.y < falling);
            game.Until(() => Me.isGrounded);

            // Once immortality is over, the next hit costs a life, from 2 to 1.
            game.Until(() => !Me.GetComponent<LifeHandler>().isImmortal);
            Me.GetComponent<LifeHandler>().DecreaseLifeCount();
            Assert.Equal(1, Lifes());
        }
    }
}
