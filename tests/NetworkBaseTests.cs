/*
 * Tests for the client's networking layer. A GameClient talks either to an in-process
 * GameServer.Server or to a raw loopback UdpClient that receives each datagram the client sends.
 * Seal and Open build and read packets in the client's format: Seal serializes with DataHandler,
 * then encrypts with EncryptionHandler; Open reverses both steps and checks the content flag.
 * Tests that use the raw socket call StartClientWithFakeServer first, which sets fake and client
 * for Dispose to close. Every listener callback is logged as a string in arrival order, and
 * ProceedUntil pumps client.Proceed so those callbacks can fire.
 */
using Client;
using NetworkBase;
using NetworkBase.Serialization;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

public class NetworkBaseTests : IDisposable
{
    /// <summary>
    /// The key a new KeyController starts with. Tests seal packets under it and the client accepts
    /// them, so a fresh client starts under this key as well.
    /// </summary>
    private static readonly byte[] initialKey = new KeyController().currentEncryptionKey;
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so every test starts with an empty
    /// received list.
    /// </summary>
    private readonly Listener listener = new Listener();
    /// <summary>
    /// Set only by StartClientWithFakeServer; Dispose uses a null fake to tell that nothing needs
    /// closing.
    /// </summary>
    private UdpClient fake;
    private GameClient client;
    /// <summary>
    /// Filled by each fake.Receive with the client's endpoint and reused as the target of
    /// fake.Send, so a test must receive from the client once before it sends.
    /// </summary>
    private IPEndPoint from;

    /// <summary>
    /// Records each callback as its kind plus the flag; for example, OnEventReceived with Echo adds
    /// "Event Echo".
    /// </summary>
    private class Listener : INetworkPeerListener
    {
        public List<string> received = new List<string>();
        public void OnDataReceived(object data, DataContentFlag flag) { received.Add("Data " + flag); }
        public void OnErrorReceived(object data, DataContentFlag flag) { received.Add("Error " + flag); }
        public void OnEventReceived(object data, DataContentFlag flag) { received.Add("Event " + flag); }
        public void OnServiceMessageReceived(object data, DataContentFlag flag) { received.Add("Service " + flag); }
        public void OnWarningReceived(object data, DataContentFlag flag) { received.Add("Warning " + flag); }
    }

    private static Dictionary<byte, object> Id(string id)
    {
        return new Dictionary<byte, object> { { (byte)ParameterCode.MessageID, id } };
    }

    /// <summary>
    /// The key is arbitrary, so a test can seal under a key the client does not hold, such as { 9,
    /// 9, 9 }.
    /// </summary>
    private static byte[] Seal(object data, MessageTypeFlag type, DataContentFlag flag, byte[] key)
    {
        return EncryptionHandler.Encrypt(DataHandler.Serialize(data, type, flag), key);
    }

    /// <summary>
    /// Fails the test with the deserializer's error text if decoding fails, or if the content flag
    /// differs from expectedFlag. The final cast throws if the payload is not a dictionary.
    /// </summary>
    private static Dictionary<byte, object> Open(byte[] packet, byte[] key, DataContentFlag expectedFlag)
    {
        byte[] plain = EncryptionHandler.Decrypt(packet, key);
        MessageTypeFlag type;
        DataContentFlag flag;
        DataHandler.ReadFlags(plain, out type, out flag);
        object result;
        string error;
        Assert.True(DataHandler.Deserialize(plain, out result, out error), error);
        Assert.Equal(expectedFlag, flag);
        return (Dictionary<byte, object>)result;
    }

    /// <summary>
    /// Runs at most 300 rounds of Proceed plus a 10 ms sleep, about 3 seconds. It returns quietly
    /// when the condition never holds, so the caller's assertion reports the failure. If the
    /// condition is already true, Proceed is never called.
    /// </summary>
    private static void ProceedUntil(GameClient client, Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            client.Proceed();
            Thread.Sleep(10);
        }
    }

    // A raw UDP socket plays the server, so the test sees every packet the client sends.
    private void StartClientWithFakeServer()
    {
        // Port 0 lets the OS pick a free port, and the client is pointed at the port read back
        // from LocalEndPoint. The 5 s ReceiveTimeout makes a missing datagram throw instead of
        // hanging the test.
        fake = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        fake.Client.ReceiveTimeout = 5000;
        client = new GameClient();
        client.InitializeSocket(listener, "127.0.0.1", ((IPEndPoint)fake.Client.LocalEndPoint).Port, DataSerializationFlag.JSON);
    }

    public void Dispose()
    {
        if (fake == null)
            return;
        client.ShutDownSocket();
        fake.Dispose();
    }

    [Fact]
    public void GameClientConnectsToServerStandInAndGetsEcho()
    {
        // The server is created with port 0, and the client connects to whatever server.Port
        // reports.
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        GameClient client = new GameClient();
        client.InitializeSocket(listener, "127.0.0.1", server.Port, DataSerializationFlag.JSON);
        // The Connect message carries a device id and a bot flag besides its message id. The test
        // expects its Service reply to be the first callback, ahead of the Echo.
        Dictionary<byte, object> connect = Id("c0:1");
        connect.Add((byte)ParameterCode.DeviceId, "device-1");
        connect.Add((byte)ParameterCode.IsBot, false);
        client.SendEvent(connect, DataContentFlag.Connect, "c0:1");
        client.SendEvent(Id("c0:2"), DataContentFlag.Echo, "c0:2");
        ProceedUntil(client, () => listener.received.Contains("Event Echo"));
        // Client and server are shut down before the assertions, so a failed assertion does not
        // leave them running.
        client.ShutDownSocket();
        server.Stop();
        Assert.Equal("Service Connect", listener.received[0]);
        Assert.Contains("Event Echo", listener.received);
    }

    [Fact]
    public void PacketUnderWrongKeyOrWithBrokenHashIsRefused()
    {
        StartClientWithFakeServer();
        // This first send lets the fake socket learn the client's endpoint into from.
        client.SendEvent(Id("c0:1"), DataContentFlag.Echo, "c0:1");
        fake.Receive(ref from);
        // Sealed under a key the client lacks.
        fake.Send(Seal(Id("s1"), MessageTypeFlag.Event, DataContentFlag.Echo, new byte[] { 9, 9, 9 }), from);
        byte[] broken = Seal(Id("s2"), MessageTypeFlag.Event, DataContentFlag.Echo, initialKey);
        // Flips one bit in the second-to-last byte of an otherwise valid packet.
        broken[broken.Length - 2] ^= 1;
        fake.Send(broken, from);
        fake.Send(Seal(Id("s3"), MessageTypeFlag.Event, DataContentFlag.Echo, initialKey), from);
        // The next datagram from the client is the ack for s3, the only valid packet. Neither
        // rejected packet produced an ack.
        Assert.Equal("s3", Open(fake.Receive(ref from), initialKey, DataContentFlag.MessageReceived)[26]);
        ProceedUntil(client, () => listener.received.Count > 0);
        Assert.Equal(new[] { "Event Echo" }, listener.received);
    }

    [Fact]
    public void ReliableMessageIsResentUntilAckedAndDeliveredOnce()
    {
        StartClientWithFakeServer();
        // No ack is sent for c0:7, so the client has to send it again.
        client.SendEvent(Id("c0:7"), DataContentFlag.Echo, "c0:7");
        byte[] first = fake.Receive(ref from);
        Thread.Sleep(250);
        client.Proceed();
        // The resend is byte-for-byte equal to the first datagram, so the client stores the sealed
        // packet rather than encrypting it again.
        Assert.Equal(first, fake.Receive(ref from));
        // The ack is a Service MessageReceived packet carrying the id being acknowledged.
        fake.Send(Seal(Id("c0:7"), MessageTypeFlag.Service, DataContentFlag.MessageReceived, initialKey), from);
        // The client handles datagrams in order: the ack of s1 shows that c0:7's ack was handled; a resend of c0:7
        // after that would arrive before the ack of the second s1.
        byte[] echo = Seal(Id("s1"), MessageTypeFlag.Event, DataContentFlag.Echo, initialKey);
        fake.Send(echo, from);
        Assert.Equal("s1", Open(fake.Receive(ref from), initialKey, DataContentFlag.MessageReceived)[26]);
        Thread.Sleep(250);
        client.Proceed();
        // The same sealed Echo arrives a second time. The client acks it again, yet the listener
        // must see only one Echo.
        fake.Send(echo, from);
        Assert.Equal("s1", Open(fake.Receive(ref from), initialKey, DataContentFlag.MessageReceived)[26]);
        client.Proceed();
        Assert.Equal(new[] { "Event Echo" }, listener.received);
    }

    [Fact]
    public void SessionKeySwitchAndPerMessageKeys()
    {
        StartClientWithFakeServer();
        byte[] roomKey = { 1, 2, 3, 250 };
        client.SendEvent(Id("c0:1"), DataContentFlag.Echo, "c0:1");
        fake.Receive(ref from);
        Dictionary<byte, object> join = Id("s1");
        join.Add((byte)ParameterCode.Token, roomKey);
        // A join reply that carries roomKey as its Token.
        fake.Send(Seal(join, MessageTypeFlag.Service, DataContentFlag.CreateOrJoinRoom, initialKey), from);
        byte[] ack = fake.Receive(ref from);
        // The ack for the join no longer decodes under the initial key. The client has already
        // switched to the key derived from the token, before InitSessionKey is called.
        Assert.False(DataHandler.CheckHash(EncryptionHandler.Decrypt(ack, initialKey)));
        Assert.Equal("s1", Open(ack, new KeyController().GenerateKey(roomKey), DataContentFlag.MessageReceived)[26]);

        // After InitSessionKey on the client, a separate KeyController given the same bytes
        // derives the same key. Until then, the packet fails the hash check.
        client.InitSessionKey(roomKey);
        client.SendEvent(Id("c0:2"), DataContentFlag.Echo, "c0:2");
        byte[] packet = fake.Receive(ref from);
        KeyController server = new KeyController();
        Assert.False(DataHandler.CheckHash(EncryptionHandler.Decrypt(packet, server.currentEncryptionKey)));
        server.InitSessionKey(roomKey);
        Assert.Equal("c0:2", Open(packet, server.currentEncryptionKey, DataContentFlag.Echo)[26]);

        // Resetting takes the client back to initialKey, as the next packet shows.
        client.ResetEncrytpionKey();
        client.SendEvent(Id("c0:3"), DataContentFlag.Echo, "c0:3");
        Assert.Equal("c0:3", Open(fake.Receive(ref from), initialKey, DataContentFlag.Echo)[26]);

        byte[] token = { 5, 6 };
        Dictionary<byte, object> purchase = new Dictionary<byte, object> { { (byte)ParameterCode.SKU, "skin.dragon" } };
        List<object> blob = new List<object>();
        // Purchase data is encrypted under a key derived from the token. Its bytes are turned into
        // a list of ints, the shape the JSON decoder gives to byte arrays.
        foreach (byte b in DataHandler.SerializePurchaseData(purchase, new KeyController().GeneratePurchaseKey(token)))
        {
            blob.Add((int)b);
        }
        Assert.Equal("skin.dragon", DataHandler.DeserializePurchaseData(blob, server.GeneratePurchaseKey(token))[37]);
        // A purchase key from any other input makes deserialization return null instead of
        // throwing.
        Assert.Null(DataHandler.DeserializePurchaseData(blob, server.GeneratePurchaseKey(roomKey)));
    }

    // Packets under one key: each has a keystream of its own (a repeated nonce would repeat the keystream).
    [Fact]
    public void NoTwoPacketsUnderOneKeyShareAKeystream()
    {
        HashSet<string> packets = new HashSet<string>();
        // HashSet.Add returns false for a repeat, so any two equal ciphertexts of the same 8 zero
        // bytes fail the test.
        for (int i = 0; i < 300000; i++)
            Assert.True(packets.Add(Convert.ToBase64String(EncryptionHandler.Encrypt(new byte[8], initialKey))));
    }

    // The client's socket closed under it (not by Disconnect): the receive loop ends instead of retrying itself.
    [Fact]
    public void ASocketClosedUnderTheClientEndsItsReceiveLoop()
    {
        StartClientWithFakeServer();
        // Reflection reaches the client's private socket field, then the inner Socket property of
        // SocketBase, so the socket can be closed directly.
        BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        object clientSocket = typeof(ApplicationBase).GetField("socket", hidden).GetValue(client);
        ((Socket)typeof(SocketBase).GetProperty("socket", hidden).GetValue(clientSocket)).Close();
        // Gives the receive loop time to notice the closed socket.
        Thread.Sleep(500);
        client.Proceed();
        // The closed socket must not reach the listener, not even as an Error callback.
        Assert.Empty(listener.received);
    }

    [Fact]
    public void JsonCodecGivesTheTypesTheGameCastsTo()
    {
        Dictionary<byte, object> data = new Dictionary<byte, object>
        {
            { 1, 3f }, { 2, 2.5f }, { 3, new byte[] { 7, 200 } }, { 4, new Dictionary<byte, object> { { 9, null }, { 10, new float[] { 1f, 0.1f } } } },
            { 5, 3000000000L }, { 6, "text" }, { 7, true }, { 8, new List<string> { "a" } }, { 9, (byte)4 },
        };
        object result;
        string error;
        Assert.True(DataHandler.Deserialize(DataHandler.Serialize(data, MessageTypeFlag.Event, DataContentFlag.Echo), out result, out error));
        Dictionary<byte, object> dict = (Dictionary<byte, object>)result;
        // Whole-valued floats come back as int, for example 3f becomes 3, while 2.5f comes back as
        // a double.
        Assert.Equal(3, (int)dict[1]);
        Assert.Equal(2.5, (double)dict[2]);
        // Byte arrays and float arrays come back as List<object> of numbers; 200 stays 200, not a
        // signed byte.
        Assert.Equal(new List<object> { 7, 200 }, (List<object>)dict[3]);
        Dictionary<byte, object> inner = (Dictionary<byte, object>)dict[4];
        Assert.Null(inner[9]);
        Assert.Equal(new List<object> { 1, 0.1 }, (List<object>)inner[10]);
        // A value beyond int range stays a long; a byte comes back as an int.
        Assert.Equal(3000000000L, (long)dict[5]);
        Assert.Equal("text", (string)dict[6]);
        Assert.True((bool)dict[7]);
        Assert.Equal(new List<object> { "a" }, (List<object>)dict[8]);
        Assert.Equal(4, (int)dict[9]);
        // A payload that is not a dictionary also round-trips; the bare int 2 comes back as an
        // int.
        Assert.True(DataHandler.Deserialize(DataHandler.Serialize(2, MessageTypeFlag.Error, DataContentFlag.None), out result, out error));
        Assert.Equal(2, (int)result);
    }
}
