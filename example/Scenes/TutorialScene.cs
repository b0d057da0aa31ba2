// The "Run Tutor" map: one trigger zone per tutorial step, in the order the runner meets them. It runs right (second
// jump zone in the air at x 8-14, slide at x 18, sprint zone x 24-30), turns left at x 36, right again at x -6, reaches
// the wall-jump section (x 40) and the right wall (x 46), wall-jumps into the final zone in the air. Canvas/TutorialUI
// holds one screen per step, named as TutorialManager.ActivateEvent calls it; its button or key resumes the runner.
// Also here: the special bot prefab and the bot's path on the race map, and the daily special event's days.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        private static GameObject specialBotPrefab;

        private static void BuildTutorial()
        {
            GameManagerAndCamera();
            IngameUI();

            GameObject track = Go("Track");
            Block("Ground", track, new Vector3(18.5f, -0.5f, 0), new Vector3(57, 1, 4));
            Block("LeftWall", track, new Vector3(-10, 10, 0), new Vector3(1, 20, 4));
            Block("RightWall", track, new Vector3(46.5f, 10, 0), new Vector3(1, 20, 4));
            Go("SpawnPoint", null, new Vector3(2, 1, 0)).AddComponent<SpawnPoint>();
            GameObject checkPoints = Go("CheckPoints");
            Block("CP0", checkPoints, new Vector3(18, 40, 0), new Vector3(1, 1, 4), true).AddComponent<CheckPointController>();
            checkPoints.AddComponent<CheckPointHandler>();

            GameObject tutorial = Go("Tutorial");
            TutorialManager manager = tutorial.AddComponent<TutorialManager>();
            tutorial.AddComponent<TutorialAnalyticsBehavior>();
            tutorial.AddComponent<TutorialSprintHolderScript>();
            GameObject ui = Go("TutorialUI");
            ui.AddComponent<RectTransform>();
            ui.AddComponent<TutorialUIController>();
            Set(manager, "tutorialUIObject", ui);

            GameObject zones = Go("Zones");
            Zone(zones, "SecondJump", new Vector3(11, 4, 0), new Vector3(6, 3.6f, 4), null);
            JumpScreen(ui, "SecondJump", "Jump again in the air: tap Jump", manager, null);

            GameObject hint = Hint(zones, "Slide");
            Zone(zones, "Slide", new Vector3(18, 1, 0), new Vector3(1, 2, 4), hint);
            SwipeScreen(ui, "Slide", "Swipe down (Down key) to slide", TutorialSwipeDetector.SwipeState.Tackle, hint);

            Block("SprintStart", zones, new Vector3(24, 1, 0), new Vector3(1, 2, 4), true).AddComponent<TutorialSprintZoneDetector>();
            Block("SprintEnd", zones, new Vector3(30, 1, 0), new Vector3(1, 2, 4), true).AddComponent<TutorialSprintZoneDetector>();
            GameObject sprint = Window(ui, "Sprint", "Hold Sprint (Shift) through the zone");
            ResumeButton(sprint, ButtonsEnum.Sprint, 1, manager, null);

            hint = Hint(zones, "SwipeLeft");
            Zone(zones, "SwipeLeft", new Vector3(36, 1, 0), new Vector3(1, 2, 4), hint);
            SwipeScreen(ui, "SwipeLeft", "Swipe left (Left key) to turn back", TutorialSwipeDetector.SwipeState.Left, hint);

            // The wall-jump section comes with the SwipeRight step: its detector starts once the runner exists.
            GameObject wallSection = Block("WallJumpSection", zones, new Vector3(40, 1, 0), new Vector3(1, 2, 4), true);
            wallSection.AddComponent<TutorialWallJumpSectionEnter>();
            TutorialWallDetector wallDetector = wallSection.AddComponent<TutorialWallDetector>();
            wallSection.SetActive(false);
            Zone(zones, "SwipeRight", new Vector3(-6, 1, 0), new Vector3(1, 2, 4), wallSection);
            SwipeScreen(ui, "SwipeRight", "Swipe right (Right key) to run on", TutorialSwipeDetector.SwipeState.Right, null);
            JumpScreen(ui, "WallJump", "On the wall: tap Jump to jump off", manager, wallDetector);

            // Reached only from the wall jump; it also closes the wall-jump section.
            Zone(zones, "TutorialFinalMenu", new Vector3(41, 5.5f, 0), new Vector3(6, 5, 4), null).AddComponent<TutorialWallJumpSectionEnter>();
            GameObject final = Window(ui, "TutorialFinalMenu", "Well done!");
            TutorialFinishMenu finish = final.AddComponent<TutorialFinishMenu>();
            GameObject panel = Window(final, "TutorialFinish", "Tutorial complete!");
            panel.AddComponent<RectTransform>();
            ToMainMenu(panel);
            Set(finish, "Object", panel);
            finish.secondCamera = Go("SecondCamera");
            finish.secondCamera.AddComponent<Camera>();
            finish.secondCamera.SetActive(false);
        }

        private static GameObject Zone(GameObject parent, string eventName, Vector3 position, Vector3 size, GameObject animation)
        {
            GameObject zone = Block(eventName, parent, position, size, true);
            TutorialEventActivator activator = zone.AddComponent<TutorialEventActivator>();
            Set(activator, "eventName", eventName);
            Set(activator, "animation", animation);
            return zone;
        }

        // The hand animation shown by a zone: Animator trigger named like the step.
        private static GameObject Hint(GameObject parent, string step)
        {
            GameObject hint = Go(step + "Hint", parent);
            hint.AddComponent<Animator>().AddParameter(step, AnimatorControllerParameterType.Trigger);
            Set(hint.AddComponent<TutorAnimatioHandler>(), "animationType", step);
            hint.SetActive(false);
            return hint;
        }

        private static void SwipeScreen(GameObject ui, string name, string text, TutorialSwipeDetector.SwipeState swipe, GameObject animation)
        {
            TutorialSwipeDetector detector = Window(ui, name, text).AddComponent<TutorialSwipeDetector>();
            Set(detector, "currentSwipeState", swipe);
            Set(detector, "animation", animation);
            Set(detector, "timeAnimationDisable", 0.5f);
        }

        private static void JumpScreen(GameObject ui, string name, string text, TutorialManager manager, TutorialWallDetector wallDetector)
        {
            ResumeButton(Window(ui, name, text), ButtonsEnum.Jump, 0.3f, manager, wallDetector);
        }

        // The on-screen button of a step: held down, it resumes the runner; released after triggerTime, the screen hides.
        private static void ResumeButton(GameObject screen, ButtonsEnum type, float holdTime, TutorialManager manager, TutorialWallDetector wallDetector)
        {
            TutorialButtonUpTimeTrigger release = screen.AddComponent<TutorialButtonUpTimeTrigger>();
            Set(release, "triggerTime", holdTime);
            Set(release, "buttonType", type);
            Set(release, "UIGameObjectToDisable", screen);
            Button button = Button(screen, type.ToString(), type.ToString(), null);
            MobileButtonView view = button.gameObject.AddComponent<MobileButtonView>();
            Set(view, "buttonType", type);
            button.onClick.AddListener(view.OnButtonDown);
            button.onClick.AddListener(manager.Clear);
            if (wallDetector != null)
                button.onClick.AddListener(wallDetector.jumpDone);
            button.onClick.AddListener(release.StartTrigger);
        }

        // The special bot: the runner prefab as an AI (CharacterAI on AI_PathFinger), not a network player (view id -1),
        // with SpecialCollisionTrigger receiving the player's missiles.
        private static GameObject SpecialBot()
        {
            GameObject bot = Character();
            bot.name = "SpecialBot";
            bot.GetComponent<Character>().isSpecialBot = true;
            bot.GetComponent<NetworkView>().id = -1;
            GameObject trigger = Go("SpecialCollision", bot);
            trigger.AddComponent<SphereCollider>().isTrigger = true;
            trigger.AddComponent<SpecialCollisionTrigger>();
            return bot;
        }

        // The race map's bot path for both laps: right to the right wall, back left to the left wall (see MapScene).
        private static void BotPath()
        {
            GameObject path = Go("AI_PathFinger");
            var points = new List<(float x, PathPointContoller.ActionType action, float direction)>();
            for (int lap = 0; lap < 2; lap++)
            {
                points.Add((20, PathPointContoller.ActionType.Tackle, 1));
                points.Add((30, PathPointContoller.ActionType.StartSprint, 1));
                points.Add((50, PathPointContoller.ActionType.EndSprint, 1));
                points.Add((125, PathPointContoller.ActionType.None, 1));
                points.Add((70, PathPointContoller.ActionType.Jump, -1));
                points.Add((-5, PathPointContoller.ActionType.None, -1));
            }
            foreach (var point in points)
            {
                GameObject go = Block("Point" + path.transform.childCount, path, new Vector3(point.x, 1, 0), new Vector3(1, 2, 4), true);
                PathPointContoller controller = go.AddComponent<PathPointContoller>();
                Set(controller, "actionType", point.action);
                Set(controller, "direction", point.direction);
            }
            path.AddComponent<AI_PathFinger>();
            Go("SpecialEvent").AddComponent<SpecialEventHandler>();
        }

        // Shown by IngameUIManager.ShowFinishPanel in the bot event: You won / You lost, and back to the main menu.
        private static GameObject RewardsWindow(GameObject canvas)
        {
            GameObject window = Window(canvas, "Rewards", "");
            RewardsWindow rewards = window.AddComponent<RewardsWindow>();
            Set(rewards, "winLoseText", window.transform.Find("Text").gameObject.AddComponent<TextController>());
            Set(rewards, "MainPannel", window.AddComponent<Image>());
            Set(rewards, "PanSprites", new List<Sprite> { Blank("won"), Blank("lost") });
            ToMainMenu(window);
            return window;
        }

        // Three days against bots with other skins; rewards: coins and energy, a life booster, a shield booster and a skin.
        private static GameModeSettings SpecialEvents(GameModeSettings settings)
        {
            settings.specialEventsList.Add(new SpecialEventData { opponentAvatarId = 4, opponentAvatarSKU = "skin.robot", coinsReward = 100, energyReward = 1 });
            settings.specialEventsList.Add(new SpecialEventData { opponentAvatarId = 5, opponentAvatarSKU = "skin.pirate", lifeBoosterReward = 1 });
            settings.specialEventsList.Add(new SpecialEventData { opponentAvatarId = 3, opponentAvatarSKU = "skin.princess", shieldBoosterReward = 1, skinReward = "skin.princess" });
            return settings;
        }
    }
}
