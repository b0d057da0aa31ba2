using System;
using System.Collections.Generic;
using System.Threading;
using Client;
using NetworkBase;
using NetworkBase.Serialization;
using Xunit;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using Entry = System.Tuple<NetworkBase.Serialization.MessageTypeFlag, NetworkBase.Serialization.DataContentFlag, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;

public class GameServerRoomTests
{
    // GameClient + listener as NetworkClient drives them; Proceed runs the callbacks.
    private class Player : INetworkPeerListener
    {
        public GameClient client = new GameClient();
        private readonly List<Entry> inbox = new List<Entry>();
        private static int lastId;

        public Player(int port, string deviceId)
        {
            client.InitializeSocket(this, "127.0.0.1", port, DataSerializationFlag.JSON);
            Send(F.Connect, new Message { { 3, deviceId }, { 40, false } });
        }

        public void OnDataReceived(object data, F flag) { inbox.Add(new Entry(T.Data, flag, data)); }
        public void OnErrorReceived(object data, F flag) { inbox.Add(new Entry(T.Error, flag, data)); }
        public void OnEventReceived(object data, F flag) { inbox.Add(new Entry(T.Event, flag, data)); }
        public void OnServiceMessageReceived(object data, F flag) { inbox.Add(new Entry(T.Service, flag, data)); }
        public void OnWarningReceived(object data, F flag) { inbox.Add(new Entry(T.Warning, flag, data)); }

        public void Send(F flag, Message message)
        {
            string id = "c0:" + Interlocked.Increment(ref lastId);
            message[(byte)ParameterCode.Key] = id;
            client.SendEvent(message, flag, id);
        }

        // The first match; it and all before it are consumed.
        public Message WaitFor(T type, F flag, Func<Message, bool> match = null)
        {
            DateTime deadline = DateTime.Now.AddSeconds(5);
            while (DateTime.Now < deadline)
            {
                client.Proceed();
                int index = inbox.FindIndex(m => m.Item1 == type && m.Item2 == flag && (match == null || match(m.Item3 as Message)));
                if (index >= 0)
                {
                    Message found = inbox[index].Item3 as Message;
                    inbox.RemoveRange(0, index + 1);
                    return found;
                }
                Thread.Sleep(5);
            }
            throw new TimeoutException(type + " " + flag);
        }

        public int Join(string name)
        {
            Send(F.Login, new Message { { 1, name }, { 23, 2 } });
            Assert.Equal(name, (string)WaitFor(T.Service, F.Login)[1]);
            Send(F.JoinRandomOrCreateRoom, new Message { { 5, 2 }, { 6, "Track_Test" } });
            Message response = WaitFor(T.Service, F.JoinRoomResponse);
            client.InitSessionKey(DataHandler.ToBytes(response[21]));
            return Convert.ToInt32(response[0]);
        }

        public void Buy(string sku)
        {
            Send(F.BeginPurchase, new Message());
            byte[] token = DataHandler.ToBytes(WaitFor(T.Service, F.InitPurchase)[22]);
            Message purchase = new Message { { 38, (int)PurchaseType.NonConsumable }, { 37, sku } };
            Send(F.EndPurchase, new Message { { 35, DataHandler.SerializePurchaseData(purchase, new KeyController().GeneratePurchaseKey(token)) } });
        }
    }

    [Fact]
    public void TwoClientsRaceInOneRoomAndTheWinnerBuysASkin()
    {
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        Player ann = new Player(server.Port, "device-ann");
        Player bob = new Player(server.Port, "device-bob");
        try
        {
            ann.WaitFor(T.Service, F.Connect);
            bob.WaitFor(T.Service, F.Connect);
            int annId = ann.Join("Ann");
            int bobId = bob.Join("Bob");
            Assert.Equal(bobId, Convert.ToInt32(ann.WaitFor(T.Event, F.JoinRoom)[0]));
            ann.WaitFor(T.Event, F.RoomIsReady);
            bob.WaitFor(T.Event, F.RoomIsReady);

            List<object> transform = new List<object> { new float[] { 1, 0, 5 }, new float[] { 0, 0, 0, 1 } };
            ann.client.SendData(new Message { { 12, new Message { { 0, transform } } }, { 0, annId } }, F.TransformView);
            Message view = bob.WaitFor(T.Data, F.TransformView);
            Assert.Equal(annId, Convert.ToInt32(view[0]));
            Assert.IsType<int>(view[16]);
            Assert.True((view[12] as Message).ContainsKey(0));

            ann.Send(F.someoneFinished, new Message { { 0, annId }, { 27, 30 }, { 16, 500 } });
            Assert.Equal(annId, Convert.ToInt32(bob.WaitFor(T.Event, F.someoneFinished)[0]));
            bob.WaitFor(T.Event, F.FinalCoundownStart);
            bob.Send(F.someoneFinished, new Message { { 0, bobId }, { 27, 30 }, { 16, 500 } });
            Message end = ann.WaitFor(T.Event, F.ServerForceGameEnd);
            Assert.Equal(new List<int> { annId, bobId }, (end[28] as List<object>).ConvertAll(Convert.ToInt32));
            ann.WaitFor(T.Service, F.RefreshUserData, m => Convert.ToInt32(m[33]) == 100);
            bob.WaitFor(T.Service, F.RefreshUserData, m => Convert.ToInt32(m[33]) == 70);

            // skin.knight costs 100 coins: the winner has them, the second does not.
            ann.Buy("skin.knight");
            Assert.Equal(0, Convert.ToInt32(ann.WaitFor(T.Service, F.RefreshUserData)[33]));
            Assert.Equal(new List<object> { "skin.knight" }, ann.WaitFor(T.Service, F.RefreshNonConsumablePurchases)[37]);
            bob.Buy("skin.knight");
            bob.WaitFor(T.Warning, F.EndPurchase);
            Assert.Equal(70, Convert.ToInt32(bob.WaitFor(T.Service, F.RefreshUserData)[33]));
            Assert.Empty(bob.WaitFor(T.Service, F.RefreshNonConsumablePurchases)[37] as List<object>);
        }
        finally
        {
            ann.client.ShutDownSocket();
            bob.client.ShutDownSocket();
            server.Stop();
        }
    }
}
