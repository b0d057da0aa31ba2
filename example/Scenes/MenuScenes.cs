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
            GameObject init = Go("ProjectInitializer");
            NetworkClient(init);
            Settings(init);
            init.AddComponent<ProjectInitializer>();
            Go("FindServer").AddComponent<FindServer>();
            SoundManager();
            GameObject ads = Go("AdsManager");
            ads.AddComponent<RewardedVideoScript>();
            ads.AddComponent<AdsManager>();
        }

        // SettingsManager and its settings objects, kept with ProjectInitializer's object through all scenes.
        private static void Settings(GameObject go)
        {
            Component manager = Add(go, "SettingsManager");
            Set(manager, "abilitySettings", go.AddComponent<AbilitySettings>());
            RoomSettings room = go.AddComponent<RoomSettings>();
            room.mapsPool = new System.Collections.Generic.List<string>(Maps);
            room.finalCountdownSeconds = 10;
            Set(manager, "roomSettings", room);
            GameEnergySettings energy = go.AddComponent<GameEnergySettings>();
            energy.runCost = 1;
            energy.maxEnergy = 5;
            energy.restoreEnergyTime = 600;
            energy.restoryEnergyPerAdShow = 1;
            Set(manager, "energySettings", energy);
            Set(manager, "characterSettings", Avatars(go.AddComponent<CharacterSettings>()));
            Set(manager, "specialBotSettings", Avatars(go.AddComponent<CharacterSettings>()));
            Set(manager, "inputSettings", go.AddComponent<InputSettings>());
            Set(manager, "products", go.AddComponent<ProductSettings>());
            Set(manager, "language", go.AddComponent<LanguageSettings>());
            CommonResources resources = go.AddComponent<CommonResources>();
            resources.characterPrefab = characterPrefab;
            Set(manager, "resources", resources);
            Set(manager, "AISettings", go.AddComponent<AISettings>());
            Set(manager, "UISettings", go.AddComponent<UISettings>());
            Set(manager, "pushSettings", go.AddComponent<PushSettings>());
            Set(manager, "gameModeSettings", go.AddComponent<GameModeSettings>());
            ServersListSettings servers = go.AddComponent<ServersListSettings>();
            servers.servers = new System.Collections.Generic.List<string> { options.ServerHost + ":" + options.ServerPort };
            Set(manager, "serverListSettings", servers);
        }

        private static CharacterSettings Avatars(CharacterSettings settings)
        {
            for (int i = 0; i < 6; i++)
                settings.avatarsList.Add(Blank("avatar" + i));
            return settings;
        }

        private static void SoundManager()
        {
            SoundManager sound = Go("SoundManager").AddComponent<SoundManager>();
            sound.playerSounds = BlankClips(new CharacterSounds());
            sound.enemySounds = BlankClips(new CharacterSounds());
            sound.soundtracks = new SoundtrackKeeper[0];
            BlankClips(sound);
        }

        // Every List<AudioClip> or AudioClip[] field gets one blank clip.
        private static T BlankClips<T>(T target)
        {
            foreach (var field in target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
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
            string map = Maps[0];

            GameObject login = Go("LoginView", canvas);
            InputField userName = Input(login, "UserName");
            GameObject loading = Window(canvas, "LoadingScreeBackground", "Loading...");
            loading.AddComponent<LoadingTimeoutHandler>();
            GameObject noEnergy = Window(canvas, "InsufficienceEnergyWindow", "Not enough energy");
            Button(noEnergy, "Close", "Close", () => noEnergy.SetActive(false));

            Button playButton = Button(login, "Play", null, null);
            PlayRandomMap play = playButton.gameObject.AddComponent<PlayRandomMap>();
            Set(play, "userInput", userName);
            Set(play, "LoadingScreenBackground", loading);
            Set(play, "InsufficienceEnergyWindow", noEnergy);
            Set(Label(playButton.gameObject, "Text", "").gameObject.AddComponent<TextController>(), "labelName", "Play");
            Sound(playButton.gameObject, "Sound", SoundController.AssetName.playButtonClick);
            playButton.onClick.AddListener(() => play.OnButtonPressed());

            Button(login, "CreateRoom", "Create room", () => menu.CreateRoom(map));
            Button(login, "Rooms", "Rooms", () => menu.SelectRoom(map));
            Button(login, "Lobby", "Enter by map name", () => menu.ShowLobby());

            GameObject selectChar = Window(canvas, "SelectCharacter", "Select character");
            Button character = Button(login, "Character", null, null);
            CharacterSelector selector = character.gameObject.AddComponent<CharacterSelector>();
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
            icon.AddComponent<Image>();
            ConnectionIconView iconView = icon.AddComponent<ConnectionIconView>();
            Set(iconView, "connected", Blank("connected"));
            Set(iconView, "notConnected", Blank("not connected"));

            GameObject coins = Go("Coins", login);
            Set(coins.AddComponent<CoinsUpdate>(), "coinsAmount", Label(coins, "Text", ""));

            GameObject create = Go("CreateRoom", canvas);
            CreateRoomButton createButton = Button(create, "Create", "Create", null).gameObject.AddComponent<CreateRoomButton>();
            Set(createButton, "name", Input(create, "Name"));
            Set(createButton, "password", Input(create, "Password"));
            Set(createButton, "playersCount", Input(create, "Players", "2"));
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
            InputField trackId = Input(lobby, "Map", map);
            EnterGameButton enter = Button(lobby, "Enter", "Enter", null).gameObject.AddComponent<EnterGameButton>();
            Set(enter, "userInput", userName);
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
            Set(menu, "networkClient", networkClientPrefab);
        }

        // ProgressBarController loads SceneLoader.targetSceneName.
        private static void BuildLoadScene()
        {
            GameObject canvas = Go("Canvas");
            GameObject level = Go("LevelLoading", canvas);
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
            Set(bar, "characterName", Label(ev, "Name", "").gameObject.AddComponent<TextController>());
        }

        private static void BuildBoostersBuy()
        {
            GameObject canvas = Go("Canvas");
            BoosterManager boosters = canvas.AddComponent<BoosterManager>();
            GameObject noMoney = Window(canvas, "NotEnoughMoney", "Not enough coins");
            Button(noMoney, "Close", "Close", () => noMoney.SetActive(false));
            Set(boosters, "notEnoughtMoneyWindow", noMoney);
            Button(canvas, "BuyLife", "Buy life booster", boosters.BuyLifeBooster);
            Button(canvas, "BuyShield", "Buy shield booster", boosters.BuyShieldBooster);
            Button(canvas, "UseLife", "Use life booster", () => boosters.ActivateLifeBoosters(!PlayerInfoKeeper.isLifeBoostersActivated));
            Button(canvas, "UseShield", "Use shield booster", () => boosters.ActivateShieldBoosters(!PlayerInfoKeeper.isShieldBoostersActivated));
            Button(canvas, "Play", "Play", boosters.Play);
        }
    }
}
