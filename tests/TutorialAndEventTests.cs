// Job 8 (tutorial) and job 9 (daily special event against the bot), through the example's scenes.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Steps;

[Collection("Game")]
public class TutorialAndEventTests
{
    // Waits until the step's screen shows and the runner stands, then gives the input and waits until it runs again.
    private static void TutorialStep(GameRun game, string screen, Action input)
    {
        // A step is reached when its panel text shows and the runner is idle. It is passed once
        // the runner moves again with its component enabled, so the next call starts from a
        // running state.
        game.Until(() => game.Shows("Canvas/TutorialUI/" + screen + "/Text") && Me.state == Character.State.Idle);
        input();
        game.Until(() => Me.state != Character.State.Idle && Me.enabled);
    }

    [Fact]
    public void TutorialZonesStopTheRunnerUntilTheirInputAndTheLastMarksItDone()
    {
        using (var game = new GameRun())
        {
            // The analytics event list is cleared so that the order checked at the end holds only
            // this run's events.
            DevToDev.Analytics.Events.Clear();
            // On a first run the Play button reads Tutorial. The runner is awaited past x 5 so the
            // tutorial scene is loaded and the runner is moving.
            game.Until(() => game.Shows("Canvas/LoginView/Play/Text: Tutorial") && Singleton<NetworkingBase>.Instance.isConnected);
            EngineHost.Click("Canvas/LoginView/Play");
            game.Until(() => Me != null && Me.transform.position.x > 5);
            // A first-time Play: the tutorial map, alone in its room.
            Assert.Equal("Run Tutor", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1, GameManager.Instance.usersHandler.usersLeaderBoard.Count);
            Assert.Equal(1, UnityEngine.Object.FindObjectOfType<RoomSettings>().maxPlayers);
            // Space is pressed before the first zone, SecondJump, which then waits for its own
            // button.
            EngineHost.PressKey(KeyCode.Space);
            TutorialStep(game, "SecondJump", () => EngineHost.Click("Canvas/TutorialUI/SecondJump/Jump"));
            TutorialStep(game, "Slide", () => EngineHost.PressKey(KeyCode.DownArrow));
            TutorialStep(game, "Sprint", () => { EngineHost.RunFrames(20); EngineHost.Click("Canvas/TutorialUI/Sprint/Sprint"); }); // one step however long it waits
            TutorialStep(game, "SwipeLeft", () => EngineHost.PressKey(KeyCode.LeftArrow));
            // The left swipe turns the runner, and facing -1 is awaited before the SwipeRight
            // zone.
            game.Until(() => Me.direction == -1);
            TutorialStep(game, "SwipeRight", () => EngineHost.PressKey(KeyCode.RightArrow));
            TutorialStep(game, "WallJump", () => EngineHost.Click("Canvas/TutorialUI/WallJump/Jump"));
            game.Until(() => game.Shows("Canvas/TutorialFinish/Text: Tutorial complete!"));
            Assert.True(PlayerInfoKeeper.tutorial);
            // The final step ends the tutorial before it is counted as passed.
            string[] steps = { "Tutorial Start", "SecondJump", "Slide", "Sprint", "SwipeLeft", "SwipeRight", "WallJump", "Tutorial Finish", "TutorialFinalMenu" };
            // Expected names that start with "Tutorial " stay as they are, and the others get
            // "StepName=". So "TutorialFinalMenu", which has no space, becomes
            // "StepName=TutorialFinalMenu". Each logged event is cut from its first "StepName", or
            // from "Tutorial" if it has none, and both sequences must match in order.
            Assert.Equal(steps.Select(step => step.StartsWith("Tutorial ") ? step : "StepName=" + step),
                DevToDev.Analytics.Events.Where(e => e.Contains("Tutorial Start") || e.Contains("StepName") || e.Contains("Tutorial Finish"))
                    .Select(e => e.Substring(e.IndexOf(e.Contains("StepName") ? "StepName" : "Tutorial"))));
            // Back at the menu the button reads Play, and it now leads to the boosters scene
            // instead of the tutorial.
            EngineHost.Click("Canvas/TutorialFinish/MainMenu");
            game.Until(() => game.Shows("Canvas/LoginView/Play/Text: Play") && Singleton<NetworkingBase>.Instance.isConnected);
            EngineHost.Click("Canvas/LoginView/Play");
            game.Until(() => game.Shows("Canvas/BuyLife/Text")); // the boosters scene before a real map
        }
    }

    // Push emulation turns the event on; the first day's Fight goes through the boosters scene to the race with the bot.
    private static void StartEventRace(GameRun game)
    {
        // Starts from a menu with the event off and ends only when both the runner and the bot
        // exist in the race scene.
        game.Until(() => game.Shows("Canvas/LoginView/EventOff: Special event") && Singleton<NetworkingBase>.Instance.isConnected);
        EngineHost.Click("Canvas/LoginView/PushEmulation");
        game.Until(() => game.Shows("Canvas/SpecialEvent/Day1/Reward/Double/Amount2: 100"));
        EngineHost.Click("Canvas/SpecialEvent/Day1/Fight");
        game.Until(() => game.Shows("Canvas/Play/Text: Play"));
        EngineHost.Click("Canvas/Play");
        game.Until(() => Me != null && Bot() != null);
    }

    private static Character Bot()
    {
        // Scans every Character in the scene and returns the first that has the special-bot flag,
        // or null while none has spawned.
        return UnityEngine.Object.FindObjectsOfType(typeof(Character)).Cast<Character>().FirstOrDefault(c => c.isSpecialBot);
    }

    // The runner taken through the checkpoints (CP0 x 40, CP1 x 120, CP2 x 0) for both laps: its triggers count them.
    private static void RunLaps(Character runner)
    {
        // Six teleports, where i % 3 picks 40, 120 and 0 twice, one per checkpoint over two laps.
        // The y of 5 and three frames after each teleport let the runner's trigger meet the
        // checkpoint.
        for (int i = 0; i < 6; i++)
        {
            runner.transform.position = new Vector3(new float[] { 40, 120, 0 }[i % 3], 5, 0);
            EngineHost.RunFrames(3);
        }
    }

    private static DayStatus Day(int day)
    {
        // Day numbers here are the 1-based UI names Day1 to Day3, while the prefs calls take
        // 0-based indexes, so Day(1) goes with index 0.
        return GameObject.Find("Canvas/SpecialEvent/Day" + day).GetComponent<DailyEventObjectParametrs>().CurrentDayStatus;
    }

    [Fact]
    public void EventRaceLostWhenTheBotFinishesFirstAndWonWhenThePlayerDoesThenClaimed()
    {
        using (var game = new GameRun())
        {
            StartEventRace(game);
            // The player never moves in this race, so the bot, though knocked down, still finishes
            // first.
            game.Until(() => Bot().transform.position.x > 92); // past its x 70 point, before CP1 (x 120)
            Bot().ReceiveExplosion(Vector3.zero, 0); // knocked down as a hit does
            game.Until(() => game.Shows("Canvas/Rewards/Text: You lost"), 60); // it runs on along its path, both laps
            // A loss keeps the day active and not won, so Fight is offered again for day 1.
            Assert.True(PlayerInfoKeeper.IsCurrentDayEventActive);
            Assert.False(PlayerInfoKeeper.IsDayEventWon(0));
            EngineHost.Click("Canvas/Rewards/MainMenu");

            game.Until(() => game.Shows("Canvas/SpecialEvent/Day1/Reward/Double/Amount2: 100"));
            Assert.Equal(DayStatus.active, Day(1));
            EngineHost.Click("Canvas/SpecialEvent/Day1/Fight");
            game.Until(() => game.Shows("Canvas/Play/Text: Play"));
            EngineHost.Click("Canvas/Play");
            // This time the player is taken through both laps while the bot is still running, so
            // the player finishes first.
            game.Until(() => Me != null && Bot() != null && Racing);
            RunLaps(Me);
            game.Until(() => game.Shows("Canvas/Rewards/Text: You won!"));
            Assert.True(PlayerInfoKeeper.IsDayEventWon(0));
            Assert.False(PlayerInfoKeeper.IsCurrentDayEventActive);
            EngineHost.Click("Canvas/Rewards/MainMenu");

            game.Until(() => game.Shows("Canvas/SpecialEvent/Day1/Claim/Text: Claim"));
            // The coin balance and the number of handlers on the update event are kept before the
            // claim, to compare with afterward.
            float coins = Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().coins;
            int handlers = Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated.GetInvocationList().Length;
            EngineHost.Click("Canvas/SpecialEvent/Day1/Claim");
            Assert.Equal(DayStatus.unclaimedWin, Day(1)); // with coins: claimed once the server's update comes
            game.Until(() => Day(1) == DayStatus.claimedWin && game.Shows("Canvas/SpecialEvent/Day1/Claimed: Claimed"));
            Assert.Equal(coins + 100, Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().coins);
            Assert.Equal(handlers, Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().OnUserDataUpdated.GetInvocationList().Length); // the claim's own is gone
            // The win also leaves one additional energy point and marks index 0 as claimed.
            Assert.Equal(1, PlayerInfoKeeper.additionalEnergyPoints);
            Assert.True(PlayerInfoKeeper.IsDayRewardAlreadyClaimed(0));
        }
    }

    // Opens the main menu with the event on, after prefs set as the days left them.
    private static void EventMenu(GameRun game, int current, bool active, params int[] won)
    {
        // currentSpecialEventCount is a 0-based day index, so 1 makes day 2 current. won also
        // lists 0-based days. The method then waits until day 3's reward shows and the connection
        // is up.
        PlayerInfoKeeper.isSpeshialEventActived = true;
        PlayerInfoKeeper.currentSpecialEventCount = current;
        PlayerInfoKeeper.IsCurrentDayEventActive = active;
        foreach (int day in won)
            PlayerInfoKeeper.SetDayWon(day, true);
        game.Until(() => game.Shows("Canvas/SpecialEvent/Day3/Reward/Single/Amount: 1") && Singleton<NetworkingBase>.Instance.isConnected);
    }

    [Fact]
    public void DayStatusFollowsWonClaimedAndActiveFlagsAndAClaimWithoutCoinsIsImmediate()
    {
        using (var game = new GameRun())
        {
            // Day index 0 is won and claimed. Day 2 is current but neither active nor won, so it
            // shows as lost with Fight locked, and day 3 has not come yet.
            PlayerInfoKeeper.SetDayReward(0, true);
            EventMenu(game, 1, false, 0);
            Assert.Equal(new[] { DayStatus.claimedWin, DayStatus.lost, DayStatus.inactive }, new[] { Day(1), Day(2), Day(3) });
            Assert.True(game.Shows("Canvas/SpecialEvent/Day2/Locked: Fight (locked)"));
        }
        // A fresh run where days 1 and 2 are won but unclaimed and day 3 is current and active.
        // Day 2's reward is a life booster, not coins, so its claim takes effect before any frame
        // runs.
        using (var game = new GameRun())
        {
            EventMenu(game, 2, true, 0, 1);
            Assert.Equal(new[] { DayStatus.unclaimedWin, DayStatus.unclaimedWin, DayStatus.active }, new[] { Day(1), Day(2), Day(3) });
            EngineHost.Click("Canvas/SpecialEvent/Day2/Claim");
            Assert.Equal(DayStatus.claimedWin, Day(2));
            Assert.Equal(1, PlayerInfoKeeper.lifeBoostersAmount);
            Assert.True(PlayerInfoKeeper.IsDayRewardAlreadyClaimed(1));
        }
    }

    [Fact]
    public void BotPathPointsMakeItJumpTackleAndSprintAndItCastsLightningButTakesNoBoosters()
    {
        using (var game = new GameRun())
        {
            // A sprint probability of 100 makes the bot sprint on its sprint points. The player
            // gets two life and two shield boosters, both activated.
            UnityEngine.Object.FindObjectOfType<AISettings>().sprintProbability = 100;
            PlayerInfoKeeper.lifeBoostersAmount = PlayerInfoKeeper.shieldBoostersAmount = 2;
            PlayerInfoKeeper.isLifeBoostersActivated = PlayerInfoKeeper.isShieldBoostersActivated = true;
            StartEventRace(game);
            game.Until(() => Racing);
            // Each booster count dropped by one, to 1.
            Assert.Equal(new[] { 1, 1 }, new[] { PlayerInfoKeeper.lifeBoostersAmount, PlayerInfoKeeper.shieldBoostersAmount }); // the player's only
            CharacterAI ai = Bot().GetComponent<CharacterAI>();
            SprintHandler sprint = Bot().GetComponent<SprintHandler>();
            game.Until(() => Bot().GetComponent<TacklingHandler>().isTackle); // x 20: tackle
            game.Until(() => sprint.allwaysSprint && Bot().state == Character.State.Fast); // x 30: start sprint
            game.Until(() => !sprint.allwaysSprint); // x 50: end sprint
            game.Until(() => Bot().isGrounded);
            // A jump given as -5 while the bot faces right is held, so the bot is still grounded
            // after 30 frames. With 5 it leaves the ground and rises.
            ai.HandlePathPointEvent(PathPointContoller.ActionType.Jump, -5); // facing right: waits to face left
            EngineHost.RunFrames(30);
            Assert.True(Bot().isGrounded);
            ai.HandlePathPointEvent(PathPointContoller.ActionType.Jump, 5);
            game.Until(() => !Bot().isGrounded && Bot().movementVector.y > 0);
            // The race is held until the bot's launchers include lightning.
            game.Until(() => Bot().abilityHandler.launchers.ContainsKey(AbilityType.Lighting)); // SpecialEventHandler's lightning
        }
    }

    [Fact]
    public void PushEmulationRestartsALostEventAdvancesAWonDayAndWaitsForTheLastClaims()
    {
        using (var game = new GameRun())
        {
            game.Until(() => game.Shows("Canvas/LoginView/EventOff: Special event") && Singleton<NetworkingBase>.Instance.isConnected);
            // Each push clicks the emulation button, runs two frames, then waits for day 3's
            // reward text in the event view.
            Action push = () =>
            {
                EngineHost.Click("Canvas/LoginView/PushEmulation");
                EngineHost.RunFrames(2);
                game.Until(() => game.Shows("Canvas/SpecialEvent/Day3/Reward/Single/Amount: 1"));
            };
            push(); // day still active: only the menu again, event on
            Assert.True(PlayerInfoKeeper.isSpeshialEventActived);
            Assert.Equal(DayStatus.active, Day(1));

            // Day 1 is closed and marked won before the push.
            PlayerInfoKeeper.IsCurrentDayEventActive = false;
            PlayerInfoKeeper.SetDayWon(0, true);
            push(); // won: next day
            Assert.Equal(new[] { DayStatus.unclaimedWin, DayStatus.active }, new[] { Day(1), Day(2) });

            // Day 2, now current, is closed without a win while day index 0's reward is marked
            // claimed, so the push should clear that flag and go back to day one.
            PlayerInfoKeeper.IsCurrentDayEventActive = false;
            PlayerInfoKeeper.SetDayReward(0, true);
            push(); // not won: rewards reset, back to day one
            Assert.Equal(0, PlayerInfoKeeper.currentSpecialEventCount);
            Assert.False(PlayerInfoKeeper.IsDayRewardAlreadyClaimed(0));

            // Day 3 is made current and closed with all three days won but no reward claimed.
            PlayerInfoKeeper.currentSpecialEventCount = 2;
            PlayerInfoKeeper.IsCurrentDayEventActive = false;
            for (int day = 0; day < 3; day++)
                PlayerInfoKeeper.SetDayWon(day, true);
            push(); // last day won, rewards not all claimed: stays
            Assert.Equal(DayStatus.unclaimedWin, Day(3));
            for (int day = 0; day < 3; day++)
                PlayerInfoKeeper.SetDayReward(day, true);
            push(); // all claimed: the event restarts
            Assert.Equal(0, PlayerInfoKeeper.currentSpecialEventCount);
            Assert.Equal(DayStatus.active, Day(1));
        }
    }
}
