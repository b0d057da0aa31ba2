/*
 * Turns game data into hash-checked packets and back. Serialize writes the two flags, reserves
 * four zero hash bytes, appends the JSON and then fills in the hash. Deserialize checks that hash
 * before parsing and reports failure through its return value and message instead of throwing.
 * ReadFlags and DeserializeToString read the same layout without any check. The purchase helpers
 * wrap a packet in EncryptionHandler under a caller-supplied key. Read and Write are the recursive
 * JSON converters for each direction.
 */
namespace NetworkBase
{
    using NetworkBase.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json;

    // Packet before encryption: [MessageTypeFlag][DataContentFlag][4-byte hash][UTF-8 JSON payload].
    // The hash is the start of SHA-256 over the packet with the hash bytes zeroed; a wrong key or a changed byte fails it.
    // JSON: objects <-> Dictionary<byte, object> (keys "0".."255"), arrays <-> List<object> (byte[] is written as numbers),
    // whole numbers -> Int32 (Int64 if too big), other numbers -> double, plus string, bool and null.
    public static class DataHandler
    {
        /// <summary>
        /// Two flag bytes plus four hash bytes; the JSON starts at this offset.
        /// </summary>
        private const int HeaderSize = 6;

        public static void InitialiseSerializator(DataSerializationFlag serializationType)
        {
            // Any flag but JSON throws NotSupportedException; JSON does nothing.
            if (serializationType != DataSerializationFlag.JSON)
                throw new NotSupportedException("Only JSON is supported: BinaryFormatter does not exist on .NET.");
        }

        public static byte[] Serialize(object data, MessageTypeFlag messageType, DataContentFlag dataContentFlag)
        {
            MemoryStream stream = new MemoryStream();
            // The hash bytes start as zero, the state Hash zeroes them to, so the value stored
            // here matches what CheckHash recomputes.
            stream.Write(new byte[] { (byte)messageType, (byte)dataContentFlag, 0, 0, 0, 0 }, 0, HeaderSize);
            // Disposing the writer flushes its buffered JSON into the stream before ToArray reads
            // it.
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer, data);
            }
            byte[] packet = stream.ToArray();
            // Keeps only the first 4 of SHA-256's 32 bytes, stored at offsets 2 to 5.
            Array.Copy(Hash(packet), 0, packet, 2, 4);
            return packet;
        }

        public static bool CheckHash(byte[] data)
        {
            // A packet shorter than the header fails instead of throwing. A 6-byte packet with no
            // JSON can pass here and then fail at parsing.
            return data.Length >= HeaderSize && new ReadOnlySpan<byte>(Hash(data), 0, 4).SequenceEqual(new ReadOnlySpan<byte>(data, 2, 4));
        }

        public static bool Deserialize(byte[] data, out object result, out string errorMessage)
        {
            result = null;
            errorMessage = null;
            // Checking first turns down a packet decrypted under the wrong key before any JSON
            // error.
            if (!CheckHash(data))
            {
                errorMessage = "hash does not match";
                return false;
            }
            try
            {
                // Parses only the bytes after the header. Read copies values into plain objects,
                // so disposing the document afterwards is fine.
                using (JsonDocument document = JsonDocument.Parse(new ReadOnlyMemory<byte>(data, HeaderSize, data.Length - HeaderSize)))
                {
                    result = Read(document.RootElement);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any parse failure, such as an object key that is not a number from 0 to 255,
                // becomes false with its message.
                errorMessage = e.Message;
                return false;
            }
        }

        public static void ReadFlags(byte[] data, out MessageTypeFlag messageType, out DataContentFlag dataContentFlag)
        {
            // No length check: an array shorter than 2 bytes throws IndexOutOfRangeException.
            messageType = (MessageTypeFlag)data[0];
            dataContentFlag = (DataContentFlag)data[1];
        }

        public static string DeserializeToString(byte[] data)
        {
            // Returns the raw JSON text without a hash check; an array shorter than 6 bytes
            // throws.
            return Encoding.UTF8.GetString(data, HeaderSize, data.Length - HeaderSize);
        }

        // The purchase blob: the packet of the dict, encrypted with the purchase key.
        public static byte[] SerializePurchaseData(Dictionary<byte, object> purchaseData, byte[] key)
        {
            return EncryptionHandler.Encrypt(Serialize(purchaseData, MessageTypeFlag.None, DataContentFlag.None), key);
        }

        // Server side of SerializePurchaseData; null when the key is wrong.
        public static Dictionary<byte, object> DeserializePurchaseData(object value, byte[] key)
        {
            object result;
            string errorMessage;
            // A failed check leaves result null, so a wrong key yields null rather than an
            // exception. A value that is neither a byte[] nor a number list still throws in
            // ToBytes.
            Deserialize(EncryptionHandler.Decrypt(ToBytes(value), key), out result, out errorMessage);
            return result as Dictionary<byte, object>;
        }

        // A byte[] or a decoded array of numbers as byte[].
        public static byte[] ToBytes(object value)
        {
            if (value is byte[])
                return (byte[])value;
            // After a JSON round trip a byte[] arrives as a list of Int32 values, because Write
            // emits it as a number array: [1,255] becomes bytes 0x01 0xFF, and 256 throws
            // OverflowException.
            List<object> list = (List<object>)value;
            byte[] bytes = new byte[list.Count];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(list[i]);
            }
            return bytes;
        }

        private static byte[] Hash(byte[] packet)
        {
            // Works on a copy so the caller's packet keeps its stored hash for comparison.
            byte[] copy = (byte[])packet.Clone();
            Array.Clear(copy, 2, 4);
            return SHA256.HashData(copy);
        }

        private static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<byte, object> dictionary = new Dictionary<byte, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // Keys must parse as 0 to 255, matching the byte keys Write emits.
                        dictionary[byte.Parse(property.Name, CultureInfo.InvariantCulture)] = Read(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int intValue;
                    long longValue;
                    // Int32 is tried first, so 5 comes back as Int32, 5000000000 as Int64 and 2.5
                    // as double.
                    if (element.TryGetInt32(out intValue))
                        return intValue;
                    if (element.TryGetInt64(out longValue))
                        return longValue;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            // Order matters: a string and a dictionary are both IEnumerable, so they are matched
            // before the array branch.
            if (value == null)
                writer.WriteNullValue();
            else if (value is string)
                writer.WriteStringValue((string)value);
            else if (value is bool)
                writer.WriteBooleanValue((bool)value);
            else if (value is float)
                writer.WriteNumberValue((float)value); // shortest form: 3f is "3" and comes back as Int32
            else if (value is double)
                writer.WriteNumberValue((double)value);
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // Each key must convert to a byte: 300 throws OverflowException, and a
                    // non-numeric string throws FormatException.
                    writer.WritePropertyName(Convert.ToByte(entry.Key).ToString(CultureInfo.InvariantCulture));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                // byte[] and lists land here and become arrays. Each byte falls through to the
                // integer branch and is written as a number.
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
    }
}
