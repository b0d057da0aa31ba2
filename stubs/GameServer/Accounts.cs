// Stand-in for the Play2StayRunner game server, written for this project.
namespace GameServer
{
    using NetworkBase;
    using NetworkBase.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    // An account lives in memory for the life of the process, keyed by the device id sent with Connect.
    public class Account
    {
        public string deviceId;
        public string facebookId;
        public string userName = "";
        public int modelId;
        public int score;
        public int coins;
        public List<string> skins = new List<string>();
    }

    public partial class ServerPeer
    {
        public Account account;
        public byte[] purchaseToken;
    }

    public partial class Server
    {
        // The game's ProductSettings: skins bought with coins (a price >= 0 is sold at that price in the shop,
        // a negative price means "only by the random purchase", which costs RandomSkinPrice ("skin.random")),
        // coin packs the store sells (Refill adds their coins) and boosters bought with coins (BuyConsumable).
        public static readonly Dictionary<string, int> SkinPrices = new Dictionary<string, int>
        {
            { "skin.dragon", 0 }, { "skin.knight", 500 }, { "skin.ninja", 800 }, { "skin.princess", 1200 },
            { "skin.robot", -1 }, { "skin.pirate", -1 },
        };
        public const int RandomSkinPrice = 300;
        public static readonly Dictionary<string, int> CoinPacks = new Dictionary<string, int>
        {
            { "prod.small_coins_pack", 100 }, { "prod.middle_coins_pack", 500 }, { "prod.big_coins_pack", 1200 }, { "prod.mega_coins_pack", 3000 },
        };
        public static readonly Dictionary<string, int> BoosterPrices = new Dictionary<string, int> { { "booster.life", 50 }, { "booster.shield", 50 } };

        private const int LeaderboardSize = 10;

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        private void OnConnect(ServerPeer peer, Dictionary<byte, object> message)
        {
            string deviceId = Convert.ToString(message[(byte)ParameterCode.DeviceId]);
            Account account;
            if (!accounts.TryGetValue(deviceId, out account))
            {
                account = new Account() { deviceId = deviceId };
                accounts.Add(deviceId, account);
            }
            peer.account = account;
            RefreshAccount(peer);
        }

        private void OnLogin(ServerPeer peer, Dictionary<byte, object> message)
        {
            peer.account.userName = Convert.ToString(message[(byte)ParameterCode.UserName]);
            peer.account.modelId = Convert.ToInt32(message[(byte)ParameterCode.ModelID]);
            peer.SendService(DataContentFlag.Login, new Dictionary<byte, object> { { (byte)ParameterCode.UserName, peer.account.userName } });
            RefreshAccount(peer);
        }

        private void RefreshUserData(ServerPeer peer)
        {
            peer.SendService(DataContentFlag.RefreshUserData, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserScores, peer.account.score }, { (byte)ParameterCode.Coins, peer.account.coins },
            });
        }

        private void RefreshPurchases(ServerPeer peer)
        {
            peer.SendService(DataContentFlag.RefreshNonConsumablePurchases, new Dictionary<byte, object> { { (byte)ParameterCode.SKU, peer.account.skins.ToArray() } });
        }

        private void RefreshAccount(ServerPeer peer)
        {
            RefreshUserData(peer);
            RefreshPurchases(peer);
        }

        private void OnAccountMessage(ServerPeer peer, DataContentFlag dataContentFlag, Dictionary<byte, object> message)
        {
            Account account = peer.account;
            switch (dataContentFlag)
            {
                case DataContentFlag.AttachFacebookID:
                    account.facebookId = Convert.ToString(message[(byte)ParameterCode.FacebookID]);
                    break;
                case DataContentFlag.DetachFacebookID:
                    account.facebookId = null;
                    break;
                case DataContentFlag.ResetAccount:
                    account.score = 0;
                    account.coins = 0;
                    account.skins.Clear();
                    RefreshAccount(peer);
                    break;
                case DataContentFlag.CommonLeaderboard:
                    peer.SendService(dataContentFlag, new Dictionary<byte, object> { { (byte)ParameterCode.CommonLeaderboard, Leaderboard(accounts.Values) } });
                    break;
                case DataContentFlag.FriendsLeaderboard:
                    List<string> friends = (message[(byte)ParameterCode.FriendsList] as List<object>).ConvertAll(Convert.ToString);
                    IEnumerable<Account> board = accounts.Values.Where(a => a == account || (a.facebookId != null && friends.Contains(a.facebookId)));
                    peer.SendService(dataContentFlag, new Dictionary<byte, object> { { (byte)ParameterCode.FriendsLeaderboard, Leaderboard(board) } });
                    break;
                case DataContentFlag.AddCoins:
                    account.coins += Convert.ToInt32(message[(byte)ParameterCode.Coins]);
                    RefreshUserData(peer);
                    break;
                case DataContentFlag.AddSkin:
                    AddSkin(account, Convert.ToString(message[(byte)ParameterCode.ModelID]));
                    RefreshPurchases(peer);
                    break;
                case DataContentFlag.TransactionPauseStarted:
                    peer.SendEvent(DataContentFlag.TransactionPauseStarted, new Dictionary<byte, object>());
                    break;
                case DataContentFlag.BeginPurchase:
                    peer.purchaseToken = Guid.NewGuid().ToByteArray();
                    peer.SendService(DataContentFlag.InitPurchase, new Dictionary<byte, object> { { (byte)ParameterCode.TransactionToken, peer.purchaseToken } });
                    break;
                case DataContentFlag.EndPurchase:
                    EndPurchase(peer, message);
                    break;
            }
        }

        // Parallel lists of names, model ids and scores, best score first.
        private static Dictionary<byte, object> Leaderboard(IEnumerable<Account> list)
        {
            List<Account> top = list.OrderByDescending(a => a.score).Take(LeaderboardSize).ToList();
            return new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserName, top.Select(a => a.userName).ToArray() },
                { (byte)ParameterCode.ModelID, top.Select(a => a.modelId).ToArray() },
                { (byte)ParameterCode.UserScores, top.Select(a => a.score).ToArray() },
            };
        }

        private static void AddSkin(Account account, string sku)
        {
            if (SkinPrices.ContainsKey(sku) && !account.skins.Contains(sku))
                account.skins.Add(sku);
        }

        // The purchase data comes encrypted under GeneratePurchaseKey(token of this peer's BeginPurchase); prices and
        // pack sizes are the server's own (a Refill comes after the store has paid). A refused purchase gets a Warning (the client only logs it) and the account as it is.
        private void EndPurchase(ServerPeer peer, Dictionary<byte, object> message)
        {
            Account account = peer.account;
            Dictionary<byte, object> purchase = null;
            if (peer.purchaseToken != null)
                purchase = DataHandler.DeserializePurchaseData(message[(byte)ParameterCode.PurchaseValue], new KeyController().GeneratePurchaseKey(peer.purchaseToken));
            peer.purchaseToken = null;
            string sku = purchase == null ? "" : Convert.ToString(purchase[(byte)ParameterCode.SKU]);
            PurchaseType type = purchase == null ? PurchaseType.BuyConsumable : (PurchaseType)Convert.ToInt32(purchase[(byte)ParameterCode.PurchaseType]);
            int price;
            if (type == PurchaseType.Refill && CoinPacks.TryGetValue(sku, out price))
            {
                account.coins += price;
            }
            else if (type == PurchaseType.BuyConsumable && BoosterPrices.TryGetValue(sku, out price) && account.coins >= price)
            {
                account.coins -= price;
            }
            else if (type == PurchaseType.NonConsumable && SkinPrices.TryGetValue(sku, out price) && !account.skins.Contains(sku)
                && account.coins >= (price < 0 ? RandomSkinPrice : price))
            {
                account.coins -= price < 0 ? RandomSkinPrice : price;
                account.skins.Add(sku);
            }
            else
            {
                peer.SendWarning(DataContentFlag.EndPurchase, new Dictionary<byte, object>());
            }
            RefreshAccount(peer);
        }
    }
}
