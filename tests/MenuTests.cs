using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Steps;
using Object = UnityEngine.Object;
using Message = System.Collections.Generic.Dictionary<byte, object>;

// Jobs 10 (energy, ads, boosters), 11 (shop, skins), 12 (leaderboards), 13 (settings, console), through the main menu.
[Collection("Game")]
public class MenuTests
{
    private static DataOperationsHandler Data()
    {
        // The component that holds the coins, the owned SKUs and the common leaderboard as the
        // tests read them.
        return Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>();
    }

    private static void Click(string path)
    {
        // A failed click fails the test at once, with the path as its message, instead of letting
        // a later wait run into its time-out.
        Assert.True(EngineHost.Click(path), path);
    }

    private static Sprite Avatar(int id)
    {
        // The sprite at index id in the avatar list of the first CharacterSettings found.
        return Object.FindObjectOfType<CharacterSettings>().avatarsList[id];
    }

    // The slider opened; the first skin (skin.dragon) is given for free on the first opening, through the server's
    // purchase flow (its token turned into the purchase key by DataOperationsHandler).
    private static void OpenSlider(GameRun game)
    {
        Click("Canvas/LoginView/Character");
        game.Until(() => Data().purchasedNonConsumableSKUList.Contains("skin.dragon") && game.Shows("Slider/Mask/Content/Icon(Clone)/Text: Active"));
    }

    // A coin pack the store is told to answer paid for.
    private static void PaidPack(GameRun game, string sku, int coins)
    {
        // The flag is set before RefillBuy so that the store approves this purchase.
        Billing.testApprovesNextPurchase = true;
        Object.FindObjectOfType<ShopManager>().RefillBuy(sku);
        // The wait compares the total balance, so coins must be the balance expected after the
        // pack and not the size of the pack.
        game.Until(() => Data().coins == coins);
    }

    // The console header's count of one message type.
    private static int Count(GameRun game, string type)
    {
        // First throws if no header line is on screen, so the console panel must be open before
        // this is called.
        string header = EngineHost.ScreenTexts().First(line => line.StartsWith("Console/Panel/Header: "));
        // For example, a header that contains "Warning:<color=yellow> 12" gives 12 for "Warning".
        return int.Parse(System.Text.RegularExpressions.Regex.Match(header, type + @":<color=\w+> (\d+)").Groups[1].Value);
    }

    // The debug keys are out of a shipped build: F wipes no preferences, M asks the server for no coins.
    [Fact]
    public void TheDebugKeysDoNothingInAShippedBuild()
    {
        using (var game = Menu())
        {
            EngineHost.PressKey(KeyCode.M);
            EngineHost.PressKey(KeyCode.F);
            // Two frames give the game a chance to read the key presses.
            EngineHost.RunFrames(2);
            Singleton<NetworkingBase>.Instance.RecieveCoinsReward(1);
            game.Until(() => Data().coins > 0);
            // The reward of 1 is asked for after the keys, so a balance of exactly 1 shows that M
            // added nothing, and tutorial still being true shows that F wiped nothing.
            Assert.Equal(1, Data().coins);
            Assert.True(PlayerInfoKeeper.tutorial);
        }
    }

    [Fact]
    public void ARunCostsEnergyAnAdAddsItAndBoostersAreUsedAtTheRaceStart()
    {
        using (var game = Menu())
        {
            Click("Canvas/LoginView/WatchAd");
            // The ad raises the charges from the starting 5 to 6.
            game.Until(() => game.Shows("Battery/Charges/Text: 6"));
            Singleton<NetworkingBase>.Instance.RecieveCoinsReward(100);
            game.Until(() => game.Shows("Canvas/LoginView/Coins/Text: 100"));

            Click("Canvas/LoginView/Play");
            game.Until(() => game.Shows("Canvas/BuyLife/Text"));
            EngineHost.RunFrames(1);
            Click("Canvas/BuyLife");
            // The booster count rises at once, while the 50-coin charge goes through the server
            // and is waited for below.
            Assert.Equal(1, PlayerInfoKeeper.lifeBoostersAmount);
            Assert.Contains("InAppPurchase booster.life type=Booster amount=1 price=50 currency=Coins", DevToDev.Analytics.Events);
            game.Until(() => Data().coins == 50);
            // The shield spends the remaining 50 coins, so the next life booster has nothing to
            // pay with and brings up the not-enough-money window.
            Click("Canvas/BuyShield");
            game.Until(() => Data().coins == 0);
            Click("Canvas/BuyLife");
            Assert.True(game.Shows("Canvas/NotEnoughMoney/Text"));
            Click("Canvas/UseLife");
            Click("Canvas/UseShield");
            Click("Canvas/Play");
            // Play spends one point of energy, which takes the 6 back down to 5.
            Assert.Equal(5, GameEnergyManager.currentEnergy);

            game.Until(() => Racing);
            Assert.Equal(0, PlayerInfoKeeper.lifeBoostersAmount);
            Assert.Equal(0, PlayerInfoKeeper.shieldBoostersAmount);
            // The mana charges at the race start are one more than the settings' ManaCharges.
            Assert.Equal(Object.FindObjectOfType<CharacterSettings>().ManaCharges + 1, Singleton<NetworkingBase>.Instance.me.GetComponent<ManaHandler>().manaCharges);
            game.Until(() => game.Shows("Canvas/DebugInfo/Text: Debug: ") && game.Shows("Distance: ") && game.Shows("State: "));
        }
    }

    [Fact]
    public void EnergyComesBackOverTimeAndAdsAddBelowAndAboveTheMaximum()
    {
        using (var game = Menu())
        {
            // Settings: max 5, a point every 600 s, a run costs 1, an ad gives 1.
            GameEnergyManager.DecreaseEnergy();
            GameEnergyManager.DecreaseEnergy();
            Assert.Equal(3, GameEnergyManager.currentEnergy);
            Assert.InRange(GameEnergyManager.energyRestoreTime.TotalSeconds, 590, 600);
            // Reloading the menu makes the battery view show the new values; "09:5" matches any
            // remaining time from 09:50 to 09:59.
            SceneManager.LoadScene("MainMenu");
            game.Until(() => game.Shows("Battery/Charges/Text: 3") && game.Shows("Battery/RestoreTime/Text: 09:5"));

            // At 600 s a point, 650 s to a full battery means two points are missing, so 3, and
            // the next point comes in 650 − 600 = 50 s.
            PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(650);
            Assert.Equal(3, GameEnergyManager.currentEnergy);
            Assert.InRange(GameEnergyManager.energyRestoreTime.TotalSeconds, 45, 50);
            // 550 s is within one point's time, so one point is missing: 4.
            PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(550);
            Assert.Equal(4, GameEnergyManager.currentEnergy);
            PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(-1);
            Assert.Equal(5, GameEnergyManager.currentEnergy);
            Assert.Equal(TimeSpan.Zero, GameEnergyManager.energyRestoreTime);

            // 3000 s is five points of 600 s, so the energy is 0, and one ad brings it to 1.
            PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(3000);
            Assert.Equal(0, GameEnergyManager.currentEnergy);
            Click("Canvas/LoginView/WatchAd");
            Assert.Equal(1, GameEnergyManager.currentEnergy);

            // 4 more points reach the maximum of 5; the ad then goes above it, to 6, with the
            // extra point counted in additionalEnergyPoints and no restore time.
            GameEnergyManager.AddEnergy(4);
            Click("Canvas/LoginView/WatchAd");
            Assert.Equal(6, GameEnergyManager.currentEnergy);
            Assert.Equal(1, PlayerInfoKeeper.additionalEnergyPoints);
            Assert.Equal(TimeSpan.Zero, GameEnergyManager.energyRestoreTime);
            // A run spends the extra point first, back to 5 with no extra left.
            GameEnergyManager.DecreaseEnergy();
            Assert.Equal(5, GameEnergyManager.currentEnergy);
            Assert.Equal(0, PlayerInfoKeeper.additionalEnergyPoints);

            // A run of 2 from 6 leaves one point missing, so one point's time to restore.
            Click("Canvas/LoginView/WatchAd");
            Object.FindObjectOfType<GameEnergySettings>().runCost = 2;
            GameEnergyManager.DecreaseEnergy();
            Assert.Equal(4, GameEnergyManager.currentEnergy);
            Assert.InRange(GameEnergyManager.energyRestoreTime.TotalSeconds, 590, 600);

            // The restore time saved under one locale is read the same under another.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // th-TH formats dates in the Thai Buddhist calendar, whose years run 543 ahead;
                // the value is written under it and read under en-US, and it must still give 3
                // points.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(650);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(3, GameEnergyManager.currentEnergy);
            }
            finally
            {
                // The culture is put back even when the assertion fails, so later tests run under
                // the original one.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    [Fact]
    public void ASkinIsBoughtWithEnoughCoinsAndTheSliderAndSelectorShowIt()
    {
        using (var game = Menu())
        {
            // Opening the slider first makes the free skin.dragon purchase complete.
            OpenSlider(game);
            Click("Canvas/SelectCharacter/Back");
            Click("Canvas/LoginView/Shop");
            game.Until(() => game.Shows("Canvas/Shop/Content/AvatarBuyButton(Clone)/Name: Knight"));
            Assert.True(game.Shows("AvatarBuyButton(Clone)/Cost: 500") && game.Shows("AvatarBuyButton(Clone)[2]/Cost: 1200"));
            Assert.True(game.Shows("GoldBuyButton(Clone)[1]/Price: $3.99") && game.Shows("GoldBuyButton(Clone)[1]/Name: 500"));

            Click("Canvas/Shop/Content/AvatarBuyButton(Clone)");
            // With 0 coins the 500-coin knight is refused.
            Assert.True(game.Shows("Canvas/NotEnoughMoney/Text: Not enough coins"));
            Click("Canvas/NotEnoughMoney/Close");
            // The 500-coin pack brings the balance to exactly the knight's price, so the purchase
            // leaves 0.
            PaidPack(game, "prod.middle_coins_pack", 500);
            Click("Canvas/Shop/Content/AvatarBuyButton(Clone)");
            game.Until(() => Data().purchasedNonConsumableSKUList.Contains("skin.knight") && game.Shows("Canvas/LoginView/Coins/Text: 0"));
            Assert.Contains("InAppPurchase skin.knight type=Skin amount=1 price=500 currency=Coins", DevToDev.Analytics.Events);

            Click("Canvas/Shop/Back");
            Click("Canvas/LoginView/Character");
            game.Until(() => game.Shows("Slider/Mask/Content/Icon(Clone)[1]/Text: Select"));
            Click("Canvas/SelectCharacter/Next");
            // The click is retried on every frame until the Activate button can be clicked.
            game.Until(() => EngineHost.Click("Canvas/SelectCharacter/Activate"));
            Assert.Equal(1, PlayerInfoKeeper.avatarId);
            // The menu's character image must switch to avatar 1.
            game.Until(() => GameObject.Find("Canvas/LoginView/Character").GetComponent<UnityEngine.UI.Image>().sprite == Avatar(1));
        }
    }

    [Fact]
    public void TheStoreRefusesAnUnpaidCoinPack()
    {
        using (var game = Menu())
        {
            // The store's refusal is seen only through the log, which is collected from here on.
            var log = new List<string>();
            Application.logMessageReceived += (text, trace, type) => log.Add(text);
            Click("Canvas/LoginView/Shop");
            game.Until(() => game.Shows("GoldBuyButton(Clone)/Name: 100"));
            Click("Canvas/Shop/Content/GoldBuyButton(Clone)");
            game.Until(() => log.Contains("Store refused the purchase of prod.small_coins_pack"));
            // Twenty extra frames give any late coin credit time to arrive before checking that
            // the balance is still 0.
            EngineHost.RunFrames(20);
            Assert.Equal(0, Data().coins);
        }
    }

    [Fact]
    public void TheRandomUnlockChoosesOnlyUnownedSkins()
    {
        using (var game = Menu())
        {
            Click("Canvas/LoginView/Shop");
            game.Until(() => Object.FindObjectOfType<ShopManager>() != null);
            // The shop is opened only so that a ShopManager exists for PaidPack.
            PaidPack(game, "prod.big_coins_pack", 1200);
            Click("Canvas/Shop/Back");
            OpenSlider(game);
            // OpenSlider has already given the first skin, so the two unlocks take the count of
            // owned skins to 2 and then 3.
            for (int owned = 2; owned <= 3; owned++)
            {
                Click("Canvas/SelectCharacter/Next");
                game.Until(() => game.Shows("Canvas/SelectCharacter/Activate/Text: Unlock"));
                Click("Canvas/SelectCharacter/Activate");
                game.Until(() => Data().purchasedNonConsumableSKUList.Count == owned && game.Shows("Canvas/SelectCharacter/Activate/Text: Activate"));
            }
            // The unlocks are random, so the list is sorted before the comparison; neither unlock
            // may repeat the skin already owned.
            Assert.Equal(new[] { "skin.dragon", "skin.pirate", "skin.robot" }, Data().purchasedNonConsumableSKUList.OrderBy(s => s));
            // The two unlocks spent 600 of the 1200 coins.
            Assert.Equal(600, Data().coins);
            Assert.False(game.Shows("PriceText/Price: 300"));
        }
    }

    [Fact]
    public void LeaderboardsListTheServersScoresAndMine()
    {
        using (var game = Menu())
        {
            var bob = new TestPlayer(game.Server.Port, "bob-device");
            // Bob's log-in gives the server a second entry for the common board, which must show
            // as row [1].
            bob.Login("Bob");
            Click("Canvas/LoginView/Leaderboard");
            game.Until(() => game.Shows("Canvas/Leaderboard/Content/Row(Clone)[1]/Name: Bob") && game.Shows("Canvas/Leaderboard/Me/Score: 0"));
            Click("Canvas/Leaderboard/Friends");
            // The friends tab shows the Facebook prompt instead of rows, so Bob's name must be
            // gone.
            game.Until(() => game.Shows("Canvas/Leaderboard/FacebookConnect/Text") && !game.Shows("Name: Bob"));
            bob.client.ShutDownSocket();

            // Parallel lists of names, model ids and scores become the rows in order.
            var board = new Message { { 1, new List<object> { "Ann", "Cid" } }, { 23, new List<object> { 3L, 0L } }, { 32, new List<object> { 300L, 100L } } };
            Singleton<NetworkingBase>.Instance.OnCommonLeaderboard(new Message { { 29, board } });
            Assert.Equal(new[] { "Ann:3:300", "Cid:0:100" }, Data().commonLeaderboard.Select(i => i.userName + ":" + i.modelID + ":" + i.scores));
            // Row [1] is second, so its Position text reads 2.
            Assert.True(game.Shows("Content/Row(Clone)/Score: 300") && game.Shows("Content/Row(Clone)[1]/Position: 2"));
        }
    }

    [Fact]
    public void SoundAndMusicSwitchesMuteAndAreKeptLanguageRelabelsAndTheConsoleCounts()
    {
        using (var game = Menu())
        {
            Click("Canvas/LoginView/Settings");
            game.Until(() => game.Shows("Canvas/Settings/Sound/Switch/Handle/Text: On"));
            Click("Canvas/Settings/Sound/Switch");
            Click("Canvas/Settings/Music/Switch");
            game.Until(() => game.Shows("Canvas/Settings/Music/Switch/Handle/Text: Off"));
            Assert.True(GameObject.Find("Canvas/LoginView/Play/Sound").GetComponent<AudioSource>().mute);
            Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);

            Click("Canvas/Settings/Russian");
            Assert.True(game.Shows("Canvas/LoginView/Shop/Text: Магазин") && game.Shows("Canvas/Settings/Back/Text: Назад"));
            var play = GameObject.Find("Canvas/LoginView/Play/Text");
            // A label name that is not known is shown as it stands.
            play.GetComponent<TextController>().ChangeLableName("NoSuchLabel");
            Assert.Equal("NoSuchLabel", play.GetComponent<UnityEngine.UI.Text>().text);

            Click("Console/Open");
            Debug.Log("one");
            // Once the console is open, a new log line appears in its content as a Log entry.
            Assert.Contains(EngineHost.ScreenTexts(), line => line.StartsWith("Console/Panel/Content/Log") && line.Contains(": <color=black> Log </color> \none"));
            int warnings = Count(game, "Warning");
            Debug.LogWarning("two");
            // One more LogWarning must raise the header's warning count by exactly one.
            Assert.Equal(warnings + 1, Count(game, "Warning"));

            // A second game on the same preferences file resets the shared engine world and starts
            // it again, so the switches and the language must come back from the saved
            // preferences. The inner Dispose deletes the file, and File.Delete does not throw when
            // the outer Dispose repeats it.
            using (var again = Menu(game.PrefsFile))
            {
                Click("Canvas/LoginView/Settings");
                again.Until(() => again.Shows("Canvas/Settings/Sound/Switch/Handle/Text: Off") && again.Shows("Canvas/Settings/Music/Switch/Handle/Text: Off"));
                again.Until(() => GameObject.Find("Canvas/LoginView/Play/Sound").GetComponent<AudioSource>().mute);
                Assert.True(again.Shows("Canvas/LoginView/Shop/Text: Магазин"));
                // A language that is not known brings the labels back to English.
                Object.FindObjectOfType<SettingsMenu>().ChangeLanguage("klingon");
                Assert.True(again.Shows("Canvas/LoginView/Shop/Text: Shop"));
            }
        }
    }
}
