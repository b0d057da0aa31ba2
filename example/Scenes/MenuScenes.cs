// The start scene, the main menu, the loading scene and the boosters scene.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        // ProjectInitializer with FindServer, the network client, the managers that keep themselves across scenes.
        private static void BuildStart()
        {
            // The network client and the settings go on the ProjectInitializer object before
            // ProjectInitializer itself, so they are already there when it is added.
            GameObject init = Go("ProjectInitializer");
            NetworkClient(init);
            Settings(init);
            init.AddComponent<ProjectInitializer>();
            Go("FindServer").AddComponent<FindServer>();
            SoundManager();
            // RewardedVideoScript and AdsManager share one object. The main menu's WatchAd button
            // reaches AdsManager through Singleton<AdsManager>.Instance.
            GameObject ads = Go("AdsManager");
            ads.AddComponent<RewardedVideoScript>();
            ads.AddComponent<AdsManager>();
            LogConsole();
        }

        // SettingsManager and its settings objects, kept with ProjectInitializer's object through all scenes.
        private static void Settings(GameObject go)
        {
            // SettingsManager is added by type name. Every settings component below goes on the
            // same object and reaches the manager through its named field.
            Component manager = Add(go, "SettingsManager");
            Set(manager, "abilitySettings", go.AddComponent<AbilitySettings>());
            RoomSettings room = go.AddComponent<RoomSettings>();
            // The room's map pool is a new list copied from Maps, so later changes to the pool
            // leave Maps alone.
            room.mapsPool = new System.Collections.Generic.List<string>(Maps);
            room.finalCountdownSeconds = 10;
            room.scoreRewards = new System.Collections.Generic.List<int> { 10, 7, 5, 3, 2, 1 }; // as the server gives them
            // The index is the finishing place: the first gets 10 score and 100 coins, the sixth 1
            // and 10. Each list has six entries.
            room.coinsRewards = new System.Collections.Generic.List<int> { 100, 70, 50, 30, 20, 10 };
            Set(manager, "roomSettings", room);
            GameEnergySettings energy = go.AddComponent<GameEnergySettings>();
            // A run costs 1 energy out of at most 5; restoreEnergyTime is 600, and each ad shown
            // restores 1.
            energy.runCost = 1;
            energy.maxEnergy = 5;
            energy.restoreEnergyTime = 600;
            energy.restoryEnergyPerAdShow = 1;
            Set(manager, "energySettings", energy);
            // Players and the special bot get separate CharacterSettings components on the same
            // object, each filled with its own six blank avatars.
            Set(manager, "characterSettings", Avatars(go.AddComponent<CharacterSettings>()));
            Set(manager, "specialBotSettings", Avatars(go.AddComponent<CharacterSettings>()));
            Set(manager, "inputSettings", go.AddComponent<InputSettings>());
            Set(manager, "products", go.AddComponent<ProductSettings>());
            Set(manager, "language", go.AddComponent<LanguageSettings>());
            CommonResources resources = go.AddComponent<CommonResources>();
            resources.characterPrefab = characterPrefab;
            resources.specialBot = specialBotPrefab;
            Set(manager, "resources", resources);
            Set(manager, "AISettings", go.AddComponent<AISettings>());
            Set(manager, "UISettings", go.AddComponent<UISettings>());
            Set(manager, "pushSettings", go.AddComponent<PushSettings>());
            Set(manager, "gameModeSettings", SpecialEvents(go.AddComponent<GameModeSettings>()));
            ServersListSettings servers = go.AddComponent<ServersListSettings>();
            // A single server, written as host:port from the command line, for example
            // "host:5055".
            servers.servers = new System.Collections.Generic.List<string> { options.ServerHost + ":" + options.ServerPort };
            Set(manager, "serverListSettings", servers);
        }

        private static CharacterSettings Avatars(CharacterSettings settings)
        {
            // Adds avatar0 to avatar5 to the list the settings component already holds.
            for (int i = 0; i < 6; i++)
                settings.avatarsList.Add(Blank("avatar" + i));
            return settings;
        }

        private static void SoundManager()
        {
            SoundManager sound = Go("SoundManager").AddComponent<SoundManager>();
            // Both character sound sets are filled with blank clips before the manager's own clip
            // fields get theirs.
            sound.playerSounds = BlankClips(new CharacterSounds());
            sound.enemySounds = BlankClips(new CharacterSounds());
            // The soundtrack is named menu, the name the menu's SoundtrackController asks for in
            // MenuScreens.
            sound.soundtracks = new[] { new SoundtrackKeeper { name = "menu", sound = Clips("menu")[0] } };
            BlankClips(sound);
        }

        // Every List<AudioClip> or AudioClip[] field gets one blank clip.
        private static T BlankClips<T>(T target)
        {
            // Looks at the public and non-public instance fields of the object's runtime type.
            // Fields of any other type, such as playerSounds, are left as they are.
            foreach (var field in target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                // Clips are made from the field's name: a field jump of type AudioClip[] gets
                // Clips("jump") turned into an array.
                if (field.FieldType == typeof(System.Collections.Generic.List<AudioClip>))
                    field.SetValue(target, Clips(field.Name));
                else if (field.FieldType == typeof(AudioClip[]))
                    field.SetValue(target, Clips(field.Name).ToArray());
            }
            return target;
        }

        // Canvas/LoginView: UserName, Play, CreateRoom, Rooms, Character, Battery, ConnectionIcon, Coins;
        // Canvas/CreateRoom, Canvas/FindRoom, Canvas/Lobby and the windows.
        private static void BuildMainMenu()
        {
            GameObject canvas = Go("Canvas");
            MainMenuView menu = canvas.AddComponent<MainMenuView>();
            // The first map is used for creating a room and listing rooms, and it is the Lobby's
            // default map.
            string map = Maps[0];

            GameObject login = Go("LoginView", canvas);
            InputField userName = Input(login, "UserName");
            // The loading window and the not-enough-energy window are made first because
            // PlayRandomMap is handed both.
            GameObject loading = Window(canvas, "LoadingScreeBackground", "Loading...");
            loading.AddComponent<LoadingTimeoutHandler>();
            GameObject noEnergy = Closable(canvas, "InsufficienceEnergyWindow", "Not enough energy");

            Button playButton = Button(login, "Play", null, null);
            PlayRandomMap play = playButton.gameObject.AddComponent<PlayRandomMap>();
            Set(play, "userInput", userName);
            Set(play, "LoadingScreenBackground", loading);
            Set(play, "InsufficienceEnergyWindow", noEnergy);
            // The Play caption comes from TextController under the labelName Play, not from the
            // button text, which is left empty.
            Set(Label(playButton.gameObject, "Text", "").gameObject.AddComponent<TextController>(), "labelName", "Play");
            Sound(playButton.gameObject, "Sound", SoundController.AssetName.playButtonClick);
            // The click reaches PlayRandomMap through a lambda; the same button also carries the
            // playButtonClick sound.
            playButton.onClick.AddListener(() => play.OnButtonPressed());

            Button(login, "CreateRoom", "Create room", () => menu.CreateRoom(map));
            Button(login, "Rooms", "Rooms", () => menu.SelectRoom(map));
            Button(login, "Lobby", "Enter by map name", () => menu.ShowLobby());
            Button quit = Button(login, "Quit", "Quit", null);
            // Quit's click runs CloseGameButton.OnClick on the button's own object.
            quit.onClick.AddListener(quit.gameObject.AddComponent<CloseGameButton>().OnClick);

            GameObject selectChar = Window(canvas, "SelectCharacter", "Select character");
            Button character = Button(login, "Character", null, null);
            CharacterSelector selector = character.gameObject.AddComponent<CharacterSelector>();
            // The Character button's own Image becomes the selector's currentImage, and the
            // SelectCharacter window is handed to it as SelectChar.
            Set(selector, "currentImage", character.GetComponent<Image>());
            Set(selector, "SelectChar", selectChar);
            character.onClick.AddListener(selector.OnButtonClick);

            GameObject battery = Go("Battery", login);
            BatteryView batteryView = battery.AddComponent<BatteryView>();
            GameObject charges = Go("Charges", battery);
            charges.AddComponent<Image>();
            Set(batteryView, "chargesLeft", Label(charges, "Text", ""));
            Set(batteryView, "timeLeftForRestore", Label(Go("RestoreTime", battery), "Text", ""));

            GameObject icon = Go("ConnectionIcon", login);
            Sprite notConnected = Blank("not connected");
            // The icon starts on the not-connected sprite, and the view's notConnected field holds
            // that same Sprite object.
            icon.AddComponent<Image>().sprite = notConnected;
            ConnectionIconView iconView = icon.AddComponent<ConnectionIconView>();
            Set(iconView, "connected", Blank("connected"));
            Set(iconView, "notConnected", notConnected);

            GameObject coins = Go("Coins", login);
            Set(coins.AddComponent<CoinsUpdate>(), "coinsAmount", Label(coins, "Text", ""));
            // MenuScreens takes the SelectCharacter window made above for the avatar slider, and
            // the coins and battery already stand on LoginView.
            MenuScreens(canvas, login, selectChar);
            DailyEvent(canvas, login);

            GameObject create = Go("CreateRoom", canvas);
            CreateRoomButton createButton = Button(create, "Create", "Create", null).gameObject.AddComponent<CreateRoomButton>();
            Set(createButton, "name", Input(create, "Name"));
            Set(createButton, "password", Input(create, "Password"));
            // Players defaults to 2 in its input field.
            Set(createButton, "playersCount", Input(create, "Players", "2"));
            // CreateRoom, FindRoom and Lobby each get a Back button to the login view and start
            // hidden.
            createButton.GetComponent<Button>().onClick.AddListener(createButton.OnButtonPressed);
            Button(create, "Back", "Back", menu.ShowLoginView);
            create.SetActive(false);

            GameObject find = Go("FindRoom", canvas);
            InputField password = Input(find, "Password");
            RoomsListContent rooms = Go("Rooms", find).AddComponent<RoomsListContent>();
            Set(rooms, "enterGameButton", joinRoomButtonPrefab);
            Set(rooms, "passwordInput", password);
            Button(find, "Back", "Back", menu.ShowLoginView);
            find.SetActive(false);

            GameObject lobby = Go("Lobby", canvas);
            // The Map input starts with the first map's name. The Lobby's UserName input is its
            // own and is separate from LoginView's.
            InputField trackId = Input(lobby, "Map", map);
            EnterGameButton enter = Button(lobby, "Enter", "Enter", null).gameObject.AddComponent<EnterGameButton>();
            Set(enter, "userInput", Input(lobby, "UserName"));
            Set(enter, "trackId", trackId);
            enter.GetComponent<Button>().onClick.AddListener(enter.OnButtonPressed);
            Button(lobby, "Back", "Back", menu.ShowLoginView);
            lobby.SetActive(false);

            GameObject disconnection = Window(canvas, "DisconnectionWindow", "Connection lost");
            Set(menu, "loginView", login);
            Set(menu, "findRoomView", find);
            Set(menu, "lobbyView", lobby);
            Set(menu, "createRoom", create);
            Set(menu, "disconnectionWindow", disconnection);
            // The menu's fields are set only after all views exist; networkClient takes
            // networkClientPrefab.
            Set(menu, "networkClient", networkClientPrefab);
        }

        // ProgressBarController loads SceneLoader.targetSceneName.
        private static void BuildLoadScene()
        {
            GameObject canvas = Go("Canvas");
            GameObject level = Go("LevelLoading", canvas);
            // Both loading groups start hidden. ProgressBarController holds both groups and the
            // bar Image of each.
            level.SetActive(false);
            GameObject ev = Go("EventLoading", canvas);
            ev.SetActive(false);
            ProgressBarController bar = Go("ProgressBar", canvas).AddComponent<ProgressBarController>();
            Set(bar, "levelLoading", level);
            Set(bar, "eventLoading", ev);
            Set(bar, "levelProgBar", Go("Bar", level).AddComponent<Image>());
            Set(bar, "eventProgBar", Go("Bar", ev).AddComponent<Image>());
            Set(bar, "loadingText", Label(canvas, "LoadingText", ""));
            Set(bar, "characterSkin", Go("Skin", ev).AddComponent<Image>());
            // The character name in the event group is a translated label through TextController.
            Set(bar, "characterName", Label(ev, "Name", "").gameObject.AddComponent<TextController>());
        }

        private static void BuildBoostersBuy()
        {
            GameObject canvas = Go("Canvas");
            // BoosterManager and InAppAnalytics share the canvas object.
            BoosterManager boosters = canvas.AddComponent<BoosterManager>();
            canvas.AddComponent<InAppAnalytics>();
            Set(boosters, "notEnoughtMoneyWindow", Closable(canvas, "NotEnoughMoney", "Not enough coins"));
            Button(canvas, "BuyLife", "Buy life booster", boosters.BuyLifeBooster);
            Button(canvas, "BuyShield", "Buy shield booster", boosters.BuyShieldBooster);
            // Each Use button passes the opposite of the current flag, so a click turns the
            // booster on when it is off and off when it is on.
            Button(canvas, "UseLife", "Use life booster", () => boosters.ActivateLifeBoosters(!PlayerInfoKeeper.isLifeBoostersActivated));
            Button(canvas, "UseShield", "Use shield booster", () => boosters.ActivateShieldBoosters(!PlayerInfoKeeper.isShieldBoostersActivated));
            Button(canvas, "Play", "Play", boosters.Play);
        }

        // The daily special event: Canvas/SpecialEvent with a card per day (shown while the event is on, else
        // LoginView/EventOff), and LoginView/PushEmulation that starts or advances the event as a push would.
        private static void DailyEvent(GameObject canvas, GameObject login)
        {
            // The day cards sit under SpecialEvent, and SpecialEventMenuActivator switches between
            // it and LoginView/EventOff.
            GameObject eventUI = Go("SpecialEvent", canvas);
            DailyEventManager manager = eventUI.AddComponent<DailyEventManager>();
            var days = new System.Collections.Generic.List<DailyEventObjectParametrs>();
            // Makes one card per entry in the specialEventsList of the GameModeSettings found in
            // the loaded scenes, and the count is read again on every pass. That component, which
            // Settings adds, must already exist; otherwise the lookup gives null.
            for (int i = 0; i < Object.FindObjectOfType<GameModeSettings>().specialEventsList.Count; i++)
                days.Add(DayCard(Go("Day" + (i + 1), eventUI), i, manager));
            Set(manager, "days", days);
            SpecialEventMenuActivator activator = canvas.AddComponent<SpecialEventMenuActivator>();
            Set(activator, "specialEventInterface", eventUI);
            Set(activator, "menuInterface", Label(login, "EventOff", "Special event: not started").gameObject);
            Button push = Button(login, "PushEmulation", "Emulate push", null);
            // pushEmulation is added to the button's own object, and its OnButtonClick becomes the
            // click.
            push.onClick.AddListener(push.gameObject.AddComponent<pushEmulation>().OnButtonClick);
        }

        // Pan (sprite: won, lost, active, inactive, claimed), Status, Opponent, Claim or Claimed, Fight or Locked, Reward.
        private static DailyEventObjectParametrs DayCard(GameObject card, int day, DailyEventManager manager)
        {
            // Each Set names a field of the card view. The sprite lists keep the order of their
            // names.
            DailyEventObjectParametrs view = card.AddComponent<DailyEventObjectParametrs>();
            Set(view, "MainPan", card.AddComponent<Image>());
            Set(view, "MainPanSprites", Sprites("won", "lost", "active", "inactive", "claimed"));
            Set(view, "dayStatusImage", Go("Status", card).AddComponent<Image>());
            Set(view, "dayStatusSprites", Sprites("won", "lost"));
            Set(view, "activeCharacterIcon", Label(card, "Opponent", "Opponent").gameObject);
            Set(view, "inactiveCharacterIcon", Label(card, "OpponentLocked", "Opponent (locked)").gameObject);
            // The day is a parameter here, so each card's Claim lambda keeps its own day number
            // rather than DailyEvent's loop counter.
            Set(view, "claimButton", Button(card, "Claim", "Claim", () => manager.ClaimReward(day)).gameObject);
            Set(view, "disabledClaimButton", Label(card, "Claimed", "Claimed").gameObject);
            Button fight = Button(card, "Fight", "Fight", null);
            fight.onClick.AddListener(fight.gameObject.AddComponent<SpecialEventButton>().OnButtonPressed);
            Set(view, "fightButton", fight.gameObject);
            Set(view, "disabledFightButton", Label(card, "Locked", "Fight (locked)").gameObject);
            GameObject reward = Go("Reward", card);
            Set(view, "rewardPannel", reward);
            GameObject single = Go("Single", reward);
            Set(view, "singleRewardPanel", single);
            Set(view, "singleRewardImage", Go("Icon", single).AddComponent<Image>());
            Set(view, "singleRewardAmount", Label(single, "Amount", ""));
            GameObject two = Go("Double", reward);
            Set(view, "doubleRewardPanel", two);
            Set(view, "firstRewardImage", Go("Icon1", two).AddComponent<Image>());
            Set(view, "firstRewardAmount", Label(two, "Amount1", ""));
            Set(view, "secondRewardImage", Go("Icon2", two).AddComponent<Image>());
            Set(view, "secondRewardAmount", Label(two, "Amount2", ""));
            // Reward icons in order: energy, coins, life, shield.
            Set(view, "rewardIcons", Sprites("energy", "coins", "life", "shield"));
            return view;
        }

        private static System.Collections.Generic.List<Sprite> Sprites(params string[] names)
        {
            // One blank sprite per name, in the same order as the names.
            return new System.Collections.Generic.List<Sprite>(System.Array.ConvertAll(names, Blank));
        }

        // Issue 10: the ad button, shop, avatar slider, leaderboards and settings of the main menu, each opened by its
        // LoginView button; the store (IAPManager), the Facebook sign-in and the menu music live in the scene.
        private static void MenuScreens(GameObject canvas, GameObject login, GameObject selectChar)
        {
            // The store and sign-in handlers each get a plain object of their own in the menu
            // scene.
            Go("IAPManager").AddComponent<IAPManager>();
            Go("FacebookHandler").AddComponent<FacebookHandler>();
            GameObject musicPlayer = Go("Music");
            musicPlayer.AddComponent<AudioSource>();
            SoundtrackController music = musicPlayer.AddComponent<SoundtrackController>();
            Set(music, "soundtrackNames", new System.Collections.Generic.List<string> { "menu" });
            Set(music, "isActive", true);
            // Reaches the AdsManager through its Singleton when clicked, not through a reference
            // held here.
            Button(login, "WatchAd", "Watch ad: +energy", () => Singleton<AdsManager>.Instance.ShowAd());
            // One not-enough-coins window serves both the shop and the avatar slider.
            GameObject noMoney = Closable(canvas, "NotEnoughMoney", "Not enough coins");
            Opens(login, "Shop", Shop(canvas, noMoney));
            Opens(login, "Leaderboard", Leaderboard(canvas));
            Opens(login, "Settings", SettingsWindow(canvas));
            AvatarSlider(selectChar, noMoney);
        }

        // A LoginView button with a translated caption that shows the window; the window's Back hides it.
        private static void Opens(GameObject login, string labelName, GameObject window)
        {
            // Both lambdas capture the window: the LoginView button shows it and its own Back
            // hides it. The window is hidden once both are built.
            Translated(Button(login, labelName, null, () => window.SetActive(true)).gameObject, labelName);
            Translated(Button(window, "Back", null, () => window.SetActive(false)).gameObject, "Back");
            window.SetActive(false);
        }

        private static Text Translated(GameObject parent, string labelName)
        {
            // The caption is left empty for TextController to fill from the labelName key.
            Text text = Label(parent, "Text", "");
            Set(text.gameObject.AddComponent<TextController>(), "labelName", labelName);
            return text;
        }

        // Canvas/Shop/Content: ShopManager's buttons for the priced skins (Cost, Icon, Name) and the coin packs (Icon, Price, Name).
        private static GameObject Shop(GameObject canvas, GameObject noMoney)
        {
            GameObject shop = Go("Shop", canvas);
            ShopManager manager = shop.AddComponent<ShopManager>();
            shop.AddComponent<InAppAnalytics>();
            Set(manager, "notEnoughtMoneyWindow", noMoney);
            Set(manager, "shopContent", Go("Content", shop).transform);
            // Gold pack icons in size order: small, middle, big, mega.
            Set(manager, "goldRefilIcons", new System.Collections.Generic.List<Sprite> { Blank("small"), Blank("middle"), Blank("big"), Blank("mega") });
            GameObject skin = ShopButton("AvatarBuyButton", "Cost");
            // Only the skin button's Name gets a TextController, whose labelName is not set here;
            // the gold button's Name stays plain text.
            skin.transform.Find("Name").gameObject.AddComponent<TextController>();
            // Both buttons are built as scene objects and passed through Prefab for the manager's
            // prefab fields.
            Set(manager, "avatarBuyButtonPrefab", Prefab(skin));
            Set(manager, "goldBuyButtonPrefab", Prefab(ShopButton("GoldBuyButton", "Price")));
            return shop;
        }

        private static GameObject ShopButton(string name, string price)
        {
            // Builds one shop button: an Image, a Button, an Icon child and two labels, the price
            // label named by price (Cost or Price) and Name.
            GameObject button = Go(name);
            button.AddComponent<RectTransform>();
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            Go("Icon", button).AddComponent<Image>();
            Label(button, price, "");
            Label(button, "Name", "");
            return button;
        }

        // Canvas/Leaderboard: Common and Friends tabs, Content rows (Position, Name, Score, Icon), Me (the player's own row).
        private static GameObject Leaderboard(GameObject canvas)
        {
            GameObject board = Go("Leaderboard", canvas);
            HighScoreViev view = board.AddComponent<HighScoreViev>();
            // The UserName label shows PlayerInfoKeeper.userName as it is when the scene is built.
            Set(view, "userName", Label(board, "UserName", PlayerInfoKeeper.userName));
            Set(view, "commonList", Button(board, "Common", "Common", view.showCommonScore).gameObject);
            Button friends = Button(board, "Friends", null, view.showFriendsScore);
            Translated(friends.gameObject, "Friends");
            // The Friends button is friendsListButton, and its object is also friendsList.
            Set(view, "friendsListButton", friends);
            Set(view, "friendsList", friends.gameObject);
            Set(view, "facebookConnect", Window(board, "FacebookConnect", "Sign in with Facebook to see your friends"));
            GameObject loading = Go("Loading", board);
            Label(loading, "Text", "Loading...");
            Set(view, "loadingElement", loading);
            Set(view, "content", Go("Content", board).transform);
            // The player's own row is a Me child built like the list rows, and its transform goes
            // to UserStatElement.
            Set(view, "UserStatElement", Row(Go("Me", board)).transform);
            GameObject row = Go("Row");
            row.AddComponent<RectTransform>();
            // A separate Row object with a RectTransform becomes the list row prefab.
            Set(view, "listElementPrefab", Prefab(Row(row)));
            return board;
        }

        private static GameObject Row(GameObject row)
        {
            // Row children by name: Position, Name, Score and an Icon image.
            Label(row, "Position", "");
            Label(row, "Name", "");
            Label(row, "Score", "");
            Go("Icon", row).AddComponent<Image>();
            return row;
        }

        // Canvas/Settings: Sound and Music switches, language buttons.
        private static GameObject SettingsWindow(GameObject canvas)
        {
            GameObject settings = Go("Settings", canvas);
            SettingsMenu menu = settings.AddComponent<SettingsMenu>();
            menu.soundSlider = Switch(settings, "Sound");
            menu.musicSlider = Switch(settings, "Music");
            // ChangeLanguage takes the lowercase names english and russian; each button's caption
            // is written in that language.
            Button(settings, "English", "English", () => menu.ChangeLanguage("english"));
            Button(settings, "Russian", "Русский", () => menu.ChangeLanguage("russian"));
            return settings;
        }

        // <name>/Switch: a Slider the click flips between 0 and 1, with SmartSlider showing the On or Off label on its Handle.
        private static Slider Switch(GameObject parent, string name)
        {
            GameObject group = Go(name, parent);
            Translated(group, name);
            // The On and Off labels start hidden.
            Label(group, "On", "On").gameObject.SetActive(false);
            Label(group, "Off", "Off").gameObject.SetActive(false);
            Button toggle = Button(group, "Switch", null, null);
            Slider slider = toggle.gameObject.AddComponent<Slider>();
            // The slider's value flips on each click: 0 becomes 1 and 1 becomes 0, and a value
            // such as 0.3 would become 0.7.
            toggle.onClick.AddListener(() => slider.value = 1 - slider.value);
            SmartSlider smart = toggle.gameObject.AddComponent<SmartSlider>();
            GameObject handle = Go("Handle", toggle.gameObject);
            Set(smart, "handleImage", handle.AddComponent<Image>());
            Set(smart, "handleText", Label(handle, "Text", ""));
            // Handle sprites in order: on, off.
            Set(smart, "handleColors", new System.Collections.Generic.List<Sprite> { Blank("on"), Blank("off") });
            return slider;
        }

        // Canvas/SelectCharacter/Slider/Mask/Content: the owned skins, the random unlock and a locked place; Previous and
        // Next move the middle, Activate selects the middle skin or unlocks a random one.
        private static void AvatarSlider(GameObject window, GameObject noMoney)
        {
            GameObject go = Go("Slider", window);
            go.AddComponent<ScrollRect>();
            SliderController slider = go.AddComponent<SliderController>();
            GameObject mask = Go("Mask", go);
            mask.AddComponent<RectTransform>();
            GameObject content = Go("Content", mask);
            content.AddComponent<RectTransform>();
            GameObject icon = Go("Icon");
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.AddComponent<Button>();
            Go("Image", icon).AddComponent<Image>();
            Label(icon, "Text", "");
            // The Price label sits in a PriceText child of the icon, and that parent, PriceText,
            // is hidden in the prefab.
            Label(Go("PriceText", icon), "Price", "").transform.parent.gameObject.SetActive(false);
            Set(slider, "iconPrefab", Prefab(icon));
            Set(slider, "contentMask", mask);
            Set(slider, "content", content);
            // Icon backgrounds in order: select, active, locked. AvatarForRandomBuy is the sprite
            // for the random unlock.
            Set(slider, "iconBackgrounds", new[] { Blank("select"), Blank("active"), Blank("locked") });
            Set(slider, "AvatarForRandomBuy", Blank("random"));
            Set(slider, "notEnoughtMoneyWindow", noMoney);
            Set(slider, "stopSlidingSpeed", 1f);
            Set(slider, "LerpSpeed", 1f);
            // Activate has an empty caption and runs SetActiveElement; its Button is also handed
            // to the slider.
            Set(slider, "setActiveButton", Button(window, "Activate", "", slider.SetActiveElement));
            Button(window, "Previous", "<", slider.moveToPreviousElement);
            Button(window, "Next", ">", slider.moveToNextElement);
            // Back hides the SelectCharacter window itself.
            Button(window, "Back", "Back", () => window.SetActive(false));
        }

        // Console (kept through all scenes): Open shows the panel of the last log messages with their count by type in
        // the Header (the map's Canvas/DebugInfo shows the runner's distance, abilities and state).
        private static void LogConsole()
        {
            GameObject console = Go("Console");
            // The log gets a panel with a scroll rect, a header label, a Content list, a separate
            // Buffer and a Line prefab with a Text for each message.
            BuildInConsoleLog log = console.AddComponent<BuildInConsoleLog>();
            GameObject panel = Go("Panel", console);
            Set(log, "BuildInConsolePanel", panel);
            Set(log, "BuildInConsoleScrollRect", panel.AddComponent<ScrollRect>());
            Set(log, "header", Label(panel, "Header", ""));
            Set(log, "BuildInConsoleContent", Go("Content", panel).transform);
            Set(log, "BuildInConsoleTextBuffer", Go("Buffer", console).transform);
            GameObject line = Go("Line");
            line.AddComponent<Text>();
            Set(log, "BuildInConsoleTextElement", Prefab(line));
            // An Alarm window on the console object, outside the panel, for an error in the log.
            Set(log, "alarmImage", Window(console, "Alarm", "! error in the log"));
            Set(log, "MessageAmountShown", 10);
            panel.SetActive(false);
            // The Open button stays on the console object, outside the hidden panel, so it can be
            // reached while the panel is closed.
            Button(console, "Open", "Console", log.OpenBuildInConsolePanel);
        }
    }
}
