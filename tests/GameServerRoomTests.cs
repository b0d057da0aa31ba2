using System;
using System.Collections.Generic;
using Xunit;
using Message = System.Collections.Generic.Dictionary<byte, object>;
using T = NetworkBase.Serialization.MessageTypeFlag;
using F = NetworkBase.Serialization.DataContentFlag;

public class GameServerRoomTests
{
    [Fact]
    public void TwoClientsRaceInOneRoomAndTheWinnerBuysASkin()
    {
        // Port 0 lets the operating system choose a free port; the real port is only known from
        // server.Port after Start.
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        TestPlayer ann = new TestPlayer(server.Port, "device-ann");
        TestPlayer bob = new TestPlayer(server.Port, "device-bob");
        try
        {
            ann.WaitFor(T.Service, F.Connect);
            bob.WaitFor(T.Service, F.Connect);
            // Ann joins before Bob, so Ann is the one who receives Bob's JoinTheRoom event, and
            // key 0 of that event must hold the id Bob's own join returned.
            int annId = ann.Join("Ann");
            int bobId = bob.Join("Bob");
            Assert.Equal(bobId, Convert.ToInt32(ann.WaitFor(T.Event, F.JoinTheRoom)[0]));
            ann.WaitFor(T.Event, F.RoomIsReady);
            bob.WaitFor(T.Event, F.RoomIsReady);

            List<object> transform = new List<object> { new float[] { 1, 0, 5 }, new float[] { 0, 0, 0, 1 } };
            ann.client.SendData(new Message { { 12, new Message { { 0, transform } } }, { 0, annId } }, F.UserData);
            Message view = bob.WaitFor(T.Data, F.UserData);
            Assert.Equal(annId, Convert.ToInt32(view[0]));
            // The relayed copy must carry key 16 as an int, added to what Ann sent, which had only
            // keys 12 and 0.
            Assert.IsType<int>(view[16]);
            Assert.True((view[12] as Message).ContainsKey(0));

            ann.Send(F.Finish, new Message { { 0, annId }, { 27, 30 }, { 16, 500 } });
            Assert.Equal(annId, Convert.ToInt32(bob.WaitFor(T.Event, F.Finish)[0]));
            bob.WaitFor(T.Event, F.StartFinalCountdown);
            bob.Send(F.Finish, new Message { { 0, bobId }, { 27, 30 }, { 16, 500 } });
            Message end = ann.WaitFor(T.Event, F.EndOfGame);
            // Key 28 of EndOfGame lists the ids in finishing order, Ann first because she sent
            // Finish first.
            Assert.Equal(new List<int> { annId, bobId }, (end[28] as List<object>).ConvertAll(Convert.ToInt32));
            // The match predicate skips any earlier RefreshUserData until the coin count at key 33
            // is 100 for the winner and 70 for the second.
            ann.WaitFor(T.Service, F.RefreshUserData, m => Convert.ToInt32(m[33]) == 100);
            bob.WaitFor(T.Service, F.RefreshUserData, m => Convert.ToInt32(m[33]) == 70);

            // skin.knight costs 500 coins: the winner has them with a reward of 400, the second does not.
            ann.Send(F.AddCoins, new Message { { 33, 400 } });
            ann.WaitFor(T.Service, F.RefreshUserData, m => Convert.ToInt32(m[33]) == 500);
            ann.Buy("skin.knight");
            // After the 500-coin skin Ann's balance at key 33 is 0, and the skin shows in the
            // non-consumable list at key 37.
            Assert.Equal(0, Convert.ToInt32(ann.WaitFor(T.Service, F.RefreshUserData)[33]));
            Assert.Equal(new List<object> { "skin.knight" }, ann.WaitFor(T.Service, F.RefreshNonConsumablePurchases)[37]);
            bob.Buy("skin.knight");
            // With 70 coins Bob's purchase is answered with a Warning; his balance stays at 70 and
            // his purchase list stays empty.
            bob.WaitFor(T.Warning, F.EndPurchase);
            Assert.Equal(70, Convert.ToInt32(bob.WaitFor(T.Service, F.RefreshUserData)[33]));
            Assert.Empty(bob.WaitFor(T.Service, F.RefreshNonConsumablePurchases)[37] as List<object>);
        }
        finally
        {
            // The finally block shuts both clients and stops the server even when an assertion or
            // a WaitFor time-out fails.
            ann.client.ShutDownSocket();
            bob.client.ShutDownSocket();
            server.Stop();
        }
    }
}
