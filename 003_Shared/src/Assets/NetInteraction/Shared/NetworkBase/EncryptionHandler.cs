namespace NetworkBase
{
    using System;
    using System.Buffers.Binary;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;

    // Keyed XOR stream: a 16-byte random nonce (so no two packets under one key share a keystream), then the data XOR blocks of SHA-256(key | nonce | block number).
    // A wrong key gives garbage, which DataHandler's hash check refuses.
    public static class EncryptionHandler
    {
        private const int NonceSize = 16;

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            byte[] result = new byte[NonceSize + data.Length];
            RandomNumberGenerator.Fill(new Span<byte>(result, 0, NonceSize));
            Xor(key, result, data, 0, result, NonceSize, data.Length);
            return result;
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            if (data.Length < NonceSize)
                return new byte[0];
            byte[] result = new byte[data.Length - NonceSize];
            Xor(key, data, data, NonceSize, result, 0, result.Length);
            return result;
        }

        private static void Xor(byte[] key, byte[] encrypted, byte[] source, int sourceIndex, byte[] target, int targetIndex, int count)
        {
            byte[] seed = new byte[key.Length + NonceSize + 4];
            Array.Copy(key, seed, key.Length);
            Array.Copy(encrypted, 0, seed, key.Length, NonceSize);
            byte[] block = null;
            for (int i = 0; i < count; i++)
            {
                if (i % 32 == 0)
                {
                    BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(seed, seed.Length - 4, 4), i / 32);
                    block = SHA256.HashData(seed);
                }
                target[targetIndex + i] = (byte)(source[sourceIndex + i] ^ block[i % 32]);
            }
        }
    }

    // Keys: the initial key (a secret shared by client and server), the session key of a room, a key per message
    // made from its token (ParameterCode.Token) for that message's ack, and the purchase key. All derived from the initial key,
    // so the server computes the same values. Used from the receive thread and the main thread.
    public class KeyController
    {
        private static readonly byte[] initialKey = Encoding.ASCII.GetBytes("Play2StayRunner.NetworkBase.initial-key.1");
        private readonly object keyLock = new object();
        private readonly List<byte[]> messageKeys = new List<byte[]>();
        private byte[] sessionKey;

        public byte[] currentEncryptionKey
        {
            get
            {
                lock (keyLock)
                {
                    return sessionKey ?? initialKey;
                }
            }
        }

        public void InitSessionKey(byte[] roomKey)
        {
            lock (keyLock)
            {
                sessionKey = Derive("session", roomKey);
            }
        }

        // The key is also accepted on receive from now on (the server gets the ack of a message it sent with a token).
        public byte[] GenerateKey(byte[] token)
        {
            byte[] key = Derive("message", token);
            lock (keyLock)
            {
                messageKeys.Insert(0, key);
                if (messageKeys.Count > 8)
                    messageKeys.RemoveAt(8);
            }
            return key;
        }

        public byte[] GeneratePurchaseKey(byte[] transactionToken)
        {
            return Derive("purchase", transactionToken);
        }

        public void Reset()
        {
            lock (keyLock)
            {
                sessionKey = null;
                messageKeys.Clear();
            }
        }

        // Keys a received packet may be under: the current key first, then the initial key and the message keys.
        public List<byte[]> ReceiveKeys()
        {
            lock (keyLock)
            {
                List<byte[]> keys = new List<byte[]> { sessionKey ?? initialKey };
                if (sessionKey != null)
                    keys.Add(initialKey);
                keys.AddRange(messageKeys);
                return keys;
            }
        }

        private static byte[] Derive(string purpose, byte[] material)
        {
            byte[] name = Encoding.ASCII.GetBytes(purpose);
            byte[] seed = new byte[initialKey.Length + name.Length + material.Length];
            initialKey.CopyTo(seed, 0);
            name.CopyTo(seed, initialKey.Length);
            material.CopyTo(seed, initialKey.Length + name.Length);
            return SHA256.HashData(seed);
        }
    }
}
