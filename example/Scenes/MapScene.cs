// The map scene: the plainest track that exercises the race. The runner goes right along the ground from the spawn
// point to the right wall, wall-jumps and comes back to the left wall; checkpoints CP0 (x 40), CP1 (x 120), CP2 (x 0)
// make one lap, two laps finish. On the way: jump platform, crate, ability/mana/stamina/life spawn points, one-side
// platform, force area, gun, floating platform, slope.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds every object of the race map in one pass. Later steps take references from
        /// earlier ones, such as the crate script for its danger area or the spawn groups for
        /// PowerupSpawnManager, so the order of the blocks matters.
        /// </summary>
        private static void BuildMap()
        {
            GameManagerAndCamera();

            GameObject track = Go("Track");
            // Centre x 60 and width 140 put the ground from x -10 to 130, with its top at y 0. The
            // walls at -6.5 and 126.5, one unit thick, leave the run between x -6 and 126.
            Block("Ground", track, new Vector3(60, -0.5f, 0), new Vector3(140, 1, 4));
            Block("LeftWall", track, new Vector3(-6.5f, 10, 0), new Vector3(1, 20, 4));
            Block("RightWall", track, new Vector3(126.5f, 10, 0), new Vector3(1, 20, 4));
            // The slope's bounds stand 0.2 above the ground: the runner steps onto it (CharacterController.stepOffset).
            Block("Slope", track, new Vector3(112, -0.9f, 0), new Vector3(6, 1, 4)).transform.rotation = Quaternion.Euler(0, 0, 12);
            // The runner appears two units right of CP2 at x 0 and one unit above the ground top.
            Go("SpawnPoint", null, new Vector3(2, 1, 0)).AddComponent<SpawnPoint>();

            GameObject checkPoints = Go("CheckPoints");
            foreach (float x in new float[] { 40, 120, 0 })
                Block("CP" + checkPoints.transform.childCount, checkPoints, new Vector3(x, 5, 0), new Vector3(1, 20, 4), true).AddComponent<CheckPointController>();
            // The handler goes on the parent only after all three checkpoints exist under it.
            Set(checkPoints.AddComponent<CheckPointHandler>(), "laps", 2);

            GameObject jump = Block("JumpPlatform", track, new Vector3(70, 0.5f, 0), new Vector3(1, 1, 4), true);
            Go("EndPoint", jump, new Vector3(0, 4, 0)); // straight up: the track is run both ways
            jump.AddComponent<JumpPlatform>();

            // A six-unit square from x 77 to 83 and y 0 to 6, just past the jump platform at x 70.
            // Its force (0, 1) points straight up.
            GameObject forceArea = Block("ForceArea", track, new Vector3(80, 3, 0), new Vector3(6, 6, 4), true);
            Sound(forceArea, "Sound", SoundController.AssetName.jumper);
            Set(forceArea.AddComponent<ForceArea>(), "force", new Vector2(0, 1));

            GameObject obstacles = Go("Obstacles");
            // The crate sits on the ground at x 25. Its script is added by type name and kept as a
            // plain Component, which is why the reflection below is needed.
            GameObject crate = Block("Crate", obstacles, new Vector3(25, 0.5f, 0), new Vector3(1, 1, 4), true);
            Sound(Go("Sound", crate), "Death", SoundController.AssetName.boxBroken);
            Component crateScript = Add(crate, "Crate");
            // Running or jumping into the crate stuns; a tackle, a sprint or an ability breaks it.
            Set(crateScript, "config", new CrateConfig
            {
                conditionToStun = new List<StunConditionType> { StunConditionType.Run, StunConditionType.Jump },
                conditionsToDestroy = new List<DestroyConditionType> { DestroyConditionType.Tackle, DestroyConditionType.Sprint, DestroyConditionType.Ability }
            });
            // Same centre x as the crate and six units wide, so the danger zone covers x 22 to 28
            // and y -0.5 to 2.5.
            GameObject danger = Block("DangerArea", obstacles, new Vector3(25, 1, 0), new Vector3(6, 3, 4), true);
            Set(crateScript, "dangerArea", danger.GetComponent<BoxCollider>());
            // The crate script's type is known here only at run time, so MakeGenericType builds a
            // List of that exact type for the area's crateListeners field, holding the one crate.
            var crates = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(crateScript.GetType()));
            crates.Add(crateScript);
            Set(Add(danger, "CrateDangerArea"), "crateListeners", crates);

            GameObject oneSide = Block("OneSidePlatform", obstacles, new Vector3(55, 3, 0), new Vector3(6, 0.5f, 4));
            // The Activator trigger is a child of the platform, placed below it, so the runner
            // meets it while coming up from underneath.
            Block("Activator", oneSide, new Vector3(0, -1, 0), new Vector3(6, 1.5f, 4), true).AddComponent<OneSideCollisionActivator>();

            // The gun hangs at x 90, y 8, above the run. movementVector is an enum whose type is
            // read from the field's current value, so "Down" is parsed against that type;
            // rechargeTime is 3.
            GunObstacle gun = Block("Gun", obstacles, new Vector3(90, 8, 0), new Vector3(1, 1, 4)).AddComponent<GunObstacle>();
            Set(gun, "movementVector", System.Enum.Parse(Get(gun, "movementVector").GetType(), "Down"));
            Set(gun, "rechargeTime", 3f);
            Set(gun, "bulletPrefab", bulletPrefab);

            GameObject floating = Block("FloatingPlatform", obstacles, new Vector3(100, 3, 0), new Vector3(4, 0.5f, 4));
            floating.tag = "Obstacle";
            floating.AddComponent<Rigidbody>().isKinematic = true; // moved by its script; its trigger messages turn it at the stops
            // Starts at y 3 with speed 1 and direction Up. The StopTop trigger at y 7 and the
            // StopBottom trigger at y 2.5, both at the same x 100, bound its travel.
            FloatingPlatform platform = floating.AddComponent<FloatingPlatform>();
            Set(platform, "speed", 1f);
            Set(platform, "directionType", System.Enum.Parse(Get(platform, "directionType").GetType(), "Up"));
            Block("StopTop", obstacles, new Vector3(100, 7, 0), new Vector3(4, 0.5f, 4), true);
            Block("StopBottom", obstacles, new Vector3(100, 2.5f, 0), new Vector3(4, 0.5f, 4), true);
            // ObstacleHandler is added last, once the crate, danger area, one-side platform, gun,
            // floating platform and stops are all under Obstacles.
            obstacles.AddComponent<ObstacleHandler>();

            GameObject powerups = Go("Powerups");
            // Each kind gets its own group at its own x along the outward run: ability 15, mana
            // 45, stamina 60, life 95, all one unit above the ground.
            SpawnPoint<AbilitySpawnPoint>(Go("Ability Spawner Group", powerups), 15);
            SpawnPoint<ManaSpawnPoint>(Go("ManaSpawns", powerups), 45);
            Set(SpawnPoint<StaminaSpawnPoint>(Go("StaminaSpawns", powerups), 60), "staminaRestoreValue", 1f);
            SpawnPoint<LifeSpawnPoint>(Go("Gamelifes", powerups), 95);
            // The manager goes on the parent after its four groups exist.
            powerups.AddComponent<PowerupSpawnManager>();

            FinishPlacer placer = Go("Finish", null, new Vector3(0, 10, 0)).AddComponent<FinishPlacer>();
            var places = new GameObject[4];
            var boxes = new GameObject[4];
            // Four finish places at local x 0, 2, 4 and 6, each with a box one unit under it that
            // starts hidden; models starts as an empty list.
            for (int i = 0; i < 4; i++)
            {
                places[i] = Go("Place" + (i + 1), placer.gameObject, new Vector3(i * 2, 0, 0));
                boxes[i] = Go("Box" + (i + 1), placer.gameObject, new Vector3(i * 2, -1, 0));
                boxes[i].SetActive(false);
            }
            Set(placer, "places", places);
            Set(placer, "boxes", boxes);
            Set(placer, "models", new List<Transform>());

            BotPath();
            IngameUI();
        }

        /// <summary>
        /// Makes one spawn point named after its type, for example ManaSpawnPoint at (45, 1). Every
        /// kind gets the same sprite child and takeMana sound, and the component is returned so the
        /// caller can set its own fields.
        /// </summary>
        private static T SpawnPoint<T>(GameObject group, float x) where T : BaseSpawnPoint
        {
            GameObject point = Block(typeof(T).Name, group, new Vector3(x, 1, 0), new Vector3(1, 1, 4), true);
            point.AddComponent<SpriteRenderer>();
            Go("Tex_Ability_1", point).AddComponent<SpriteRenderer>();
            Sound(point, "Sound", SoundController.AssetName.takeMana);
            return point.AddComponent<T>();
        }

        // Canvas (IngameUIManager) with its views. Main buttons: Canvas/InGameUI/Ability, Canvas/Spectator/Next,
        // Canvas/Chat/Send, Canvas/GameEnd/MainMenu, Canvas/ConnectionLost/MainMenu.
        private static void IngameUI()
        {
            // The canvas gets its RectTransform before IngameUIManager. Each view built below
            // reaches the manager through the manager's named field.
            GameObject canvas = Go("Canvas");
            canvas.AddComponent<RectTransform>();
            IngameUIManager ui = canvas.AddComponent<IngameUIManager>();
            ui.enableDebugInfo = true;

            GameObject wait = Window(canvas, "WaitForGame", "Waiting for players");
            // The timeout label is made inside the wait window and set on its view before that
            // view is handed to the manager.
            Set(wait.AddComponent<WaitForGameView>(), "timeoutText", Label(wait, "Timeout", ""));
            Set(ui, "waitForGameView", wait.GetComponent<WaitForGameView>());
            Set(ui, "waitForSpecialEvent", Window(canvas, "WaitForSpecialEvent", "Waiting for the special event"));

            GameObject inGame = Go("InGameUI", canvas);
            Set(ui, "InGameUI", inGame);
            GameObject lifes = Go("Lifes", inGame);
            var lifeIcons = new List<GameObject>();
            // Three life icons, shown as text hearts, in order Life0 to Life2.
            for (int i = 0; i < 3; i++)
                lifeIcons.Add(Label(lifes, "Life" + i, "<3").gameObject);
            Set(lifes.AddComponent<LifeChargesView>(), "lifeIcons", lifeIcons);
            Set(ui, "lifesView", lifes.GetComponent<LifeChargesView>());
            GameObject board = Go("LeaderBoard", inGame);
            Set(board.AddComponent<LeaderBoardView>(), "leaderBoardText", Label(board, "Text", ""));
            Set(ui, "leaderBoardView", board.GetComponent<LeaderBoardView>());
            Set(ui, "rushTime", Label(inGame, "RushTime", ""));

            // The ability button gets no caption or click here; AbilityButtonIconChanger drives
            // it, with an Icon child whose Animator has a StartScale trigger.
            Button ability = Button(inGame, "Ability", null, null);
            AbilityButtonIconChanger changer = ability.gameObject.AddComponent<AbilityButtonIconChanger>();
            GameObject abilityIcon = Go("Icon", ability.gameObject);
            abilityIcon.AddComponent<Animator>().AddParameter("StartScale", AnimatorControllerParameterType.Trigger);
            Set(changer, "AbilityButton", ability);
            Set(changer, "AbilityIcon", abilityIcon.AddComponent<Image>());
            // One sprite per AbilityType value, with index i named after the value i. The array
            // lines up with the enum when its values run 0, 1, 2 and on.
            var abilitySprites = new Sprite[System.Enum.GetValues(typeof(AbilityType)).Length];
            for (int i = 0; i < abilitySprites.Length; i++)
                abilitySprites[i] = Blank(((AbilityType)i).ToString());
            Set(changer, "spriteArray", abilitySprites);
            Set(changer, "AbilitiesCount", Label(ability.gameObject, "Count", ""));

            GameObject boost = Go("StartBoost", canvas);
            // StartBoostButton is added by type name, and the manager's overchargeButton field
            // takes that component.
            Component boostButton = Add(boost, "StartBoostButton");
            Set(boostButton, "currentBoostText", Label(boost, "Text", ""));
            Set(ui, "overchargeButton", boostButton);

            GameObject mobile = Go("Mobile", canvas);
            GameObject joystick = Go("Joystick", mobile);
            GameObject manual = Go("ManualSprintButtons", mobile);
            manual.SetActive(false);
            // Each ButtonsEnum value gets a MobileButtonView. Sprint goes under
            // ManualSprintButtons, which starts hidden; every other value goes under Joystick.
            foreach (ButtonsEnum type in System.Enum.GetValues(typeof(ButtonsEnum)))
            {
                GameObject button = Go(type.ToString(), type == ButtonsEnum.Sprint ? manual : joystick);
                Set(button.AddComponent<MobileButtonView>(), "buttonType", type);
            }
            Set(ui, "mobileView", mobile);

            GameObject spectator = Go("Spectator", canvas);
            spectator.SetActive(false);
            SpectatorButton spectatorButton = spectator.AddComponent<SpectatorButton>();
            // Next and Prev call the SpectatorButton on the hidden Spectator object they belong
            // to.
            Button(spectator, "Next", "Next", spectatorButton.ShowNextPlayer);
            Button(spectator, "Prev", "Previous", spectatorButton.ShowPrevPlayer);
            Label(spectator, "Name", "").gameObject.AddComponent<CurrentSpectatorCharName>();
            Set(ui, "SpectatorUI", spectator);

            GameObject debug = Go("DebugInfo", canvas);
            Set(debug.AddComponent<DebugTextOutput>(), "outputText", Label(debug, "Text", ""));
            Set(ui, "debugInfo", debug);
            Set(ui, "loosePanel", Window(canvas, "LoosePanel", "You lost"));

            GameObject chat = Go("Chat", canvas);
            chat.AddComponent<Animator>();
            chat.GetComponent<Animator>().AddParameter("OpenChat", AnimatorControllerParameterType.Trigger);
            chat.GetComponent<Animator>().AddParameter("CloseChat", AnimatorControllerParameterType.Trigger);
            // Each chat line is made from chatLinePrefab.
            Set(Go("Messages", chat).AddComponent<ChatView>(), "messageSample", chatLinePrefab);
            SendMessageView send = Button(chat, "Send", "Send", null).gameObject.AddComponent<SendMessageView>();
            InputField message = Input(chat, "Message");
            // The label becomes the field's textComponent before SendMessageView is given it, so
            // both point at the same Text.
            message.textComponent = Label(message.gameObject, "Text", "");
            Set(send, "messageText", message.textComponent);
            send.GetComponent<Button>().onClick.AddListener(send.OnButtonPressed);
            Set(ui, "chatPannel", chat);

            GameObject countdown = Go("FinalCountdown", canvas);
            FinalCountdownView countdownView = countdown.AddComponent<FinalCountdownView>();
            // countdownSecondsText is assigned directly; the panel is hidden only after its text
            // exists.
            countdownView.countdownSecondsText = Label(countdown, "Text", "");
            countdown.SetActive(false);
            Set(ui, "finalCountdownView", countdownView);

            GameObject segment = Go("SegmentEnd", canvas);
            Component segmentView = Add(segment, "SegmentEndView");
            Set(segmentView, "usersField", Label(segment, "Text", ""));
            segment.SetActive(false);
            Set(ui, "segmentEndPanel", segmentView);

            GameObject end = Go("GameEnd", canvas);
            // Four finish places, each with an image, UserName, Score and Text labels and a
            // Comment message view, all hidden until filled. The images go to charsPlacedImages in
            // place order.
            FinishPanel finish = end.AddComponent<FinishPanel>();
            var places = new List<Image>();
            for (int i = 0; i < 4; i++)
            {
                GameObject place = Go("Place" + (i + 1), end);
                places.Add(place.AddComponent<Image>());
                Label(place, "UserName", "");
                Label(place, "Score", "");
                Label(place, "Text", "");
                MessageView(place).name = "Comment";
                place.SetActive(false);
            }
            Set(finish, "charsPlacedImages", places);
            Set(finish, "ChatPannel", chat);
            // ToMainMenu adds the panel's way back before the panel is hidden.
            ToMainMenu(end);
            end.SetActive(false);
            Set(ui, "gameEndView", end);

            GameObject lost = Window(canvas, "ConnectionLost", "Connection lost");
            ToMainMenu(lost);
            Set(ui, "connectionLostWindow", lost);
            Set(ui, "rewardsWindow", RewardsWindow(canvas));

            GameObject map = Go("ProgressMap", canvas);
            map.AddComponent<RectTransform>();
            UsersProgressMapView mapView = map.AddComponent<UsersProgressMapView>();
            Set(mapView, "usersImageSample", userMapIconPrefab);
            // The Segment child gets its own RectTransform before its Image becomes
            // segmentImageBase; interpolationValue is 1.
            GameObject segmentImage = Go("Segment", map);
            segmentImage.AddComponent<RectTransform>();
            Set(mapView, "segmentImageBase", segmentImage.AddComponent<Image>());
            Set(mapView, "interpolationValue", 1f);
            Set(ui, "usersProgressMapUI", map);
            Set(ui, "usersProgressMapView", mapView);
        }
    }
}
