using System.Collections.Generic;
using System.IO;

namespace BISC.Decompressors
{
    /// <summary>
    /// The LZO1X stream of liblzo2. The packed length is not stored: decompress reads from the
    /// stream until the end-of-stream marker (0x11 0x00 0x00), so the stream's position tells how
    /// many bytes the block took.
    /// </summary>
    public static class LZO
    {
        /// <summary>
        /// Unpacks one block of expectedSize bytes from the stream's current position.
        /// </summary>
        public static byte[] decompress(Stream input, uint expectedSize)
        {
            byte[] output = new byte[expectedSize];
            int op = 0;
            int t = next(input);
            // state: how many literals the last instruction copied (0, 1 to 3, or 4 for a longer
            // run); it decides what an instruction below 16 means.
            int state = 0;
            if (t > 17)
            {
                state = t - 17;
                op = copyLiterals(input, output, op, state);
                if (state > 3) state = 4;
                t = next(input);
            }
            while (true)
            {
                int distance, length, trailing;
                if (t >= 64)
                {
                    trailing = t & 3;
                    distance = 1 + ((t >> 2) & 7) + (next(input) << 3);
                    length = (t >> 5) + 1;
                }
                else if (t >= 32)
                {
                    length = t & 31;
                    if (length == 0) length = 31 + readLength(input);
                    length += 2;
                    int b = next(input);
                    trailing = b & 3;
                    distance = 1 + (b >> 2) + (next(input) << 6);
                }
                else if (t >= 16)
                {
                    length = t & 7;
                    if (length == 0) length = 7 + readLength(input);
                    length += 2;
                    int b = next(input);
                    trailing = b & 3;
                    distance = ((t & 8) << 11) + (b >> 2) + (next(input) << 6);
                    if (distance == 0) break;
                    distance += 0x4000;
                }
                else if (state == 0)
                {
                    // A literal run: t + 3 literals, or a longer run when t is 0.
                    length = t == 0 ? 15 + readLength(input) : t;
                    op = copyLiterals(input, output, op, length + 3);
                    state = 4;
                    t = next(input);
                    continue;
                }
                else
                {
                    // A short match right after literals: 3 bytes after a long run, else 2.
                    trailing = t & 3;
                    distance = 1 + (t >> 2) + (next(input) << 2);
                    if (state == 4)
                    {
                        distance += 0x800;
                        length = 3;
                    }
                    else
                    {
                        length = 2;
                    }
                }
                for (int i = 0; i < length; i++, op++)
                {
                    output[op] = output[op - distance];
                }
                op = copyLiterals(input, output, op, trailing);
                state = trailing;
                t = next(input);
            }
            if (op != expectedSize)
            {
                throw new InvalidDataException("LZO block unpacks to " + op + " bytes, not " + expectedSize + ".");
            }
            return output;
        }

        /// <summary>
        /// Packs data into an LZO1X stream that ends with the end-of-stream marker.
        /// </summary>
        public static byte[] compress(byte[] data)
        {
            List<byte> output = new List<byte>();
            // Where the last match keeps the count (up to 3) of the literals that follow it.
            int trailingAt = -1;
            int literalStart = 0;
            int pos = 0;
            int[] lastSeen = new int[1 << 14];
            while (pos + 4 <= data.Length)
            {
                int distance, length;
                if (!Matcher.find(data, pos, lastSeen, 0xBFFF, int.MaxValue, out distance, out length))
                {
                    pos++;
                    continue;
                }
                trailingAt = writeLiterals(output, data, literalStart, pos, trailingAt);
                if (length <= 8 && distance <= 0x800)
                {
                    trailingAt = output.Count;
                    output.Add((byte)(((length - 1) << 5) | (((distance - 1) & 7) << 2)));
                    output.Add((byte)((distance - 1) >> 3));
                }
                else
                {
                    int d = distance <= 0x4000 ? distance - 1 : distance - 0x4000;
                    if (distance <= 0x4000)
                        writeLength(output, 32, 31, length - 2);
                    else
                        writeLength(output, 16 | ((d >> 11) & 8), 7, length - 2);
                    trailingAt = output.Count;
                    output.Add((byte)((d & 63) << 2));
                    output.Add((byte)((d >> 6) & 0xFF));
                }
                pos += length;
                literalStart = pos;
            }
            writeLiterals(output, data, literalStart, data.Length, trailingAt);
            output.Add(0x11);
            output.Add(0);
            output.Add(0);
            return output.ToArray();
        }

        private static int writeLiterals(List<byte> output, byte[] data, int start, int end, int trailingAt)
        {
            int count = end - start;
            if (count == 0) return trailingAt;
            if (trailingAt < 0 && count <= 238)
            {
                output.Add((byte)(17 + count));
            }
            else if (trailingAt >= 0 && count <= 3)
            {
                output[trailingAt] |= (byte)count;
            }
            else
            {
                writeLength(output, 0, 15, count - 3);
            }
            for (int i = start; i < end; i++) output.Add(data[i]);
            return -1;
        }

        /// <summary>
        /// Writes an instruction whose length field holds value, or is 0 and followed by the
        /// length in 255s.
        /// </summary>
        private static void writeLength(List<byte> output, int instruction, int fieldMax, int value)
        {
            if (value <= fieldMax)
            {
                output.Add((byte)(instruction | value));
                return;
            }
            output.Add((byte)instruction);
            for (value -= fieldMax; value > 255; value -= 255) output.Add(0);
            output.Add((byte)value);
        }

        private static int readLength(Stream input)
        {
            int length = 0;
            int b;
            while ((b = next(input)) == 0) length += 255;
            return length + b;
        }

        private static int copyLiterals(Stream input, byte[] output, int op, int count)
        {
            for (int i = 0; i < count; i++) output[op++] = (byte)next(input);
            return op;
        }

        internal static int next(Stream input)
        {
            int b = input.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            return b;
        }
    }


    /// <summary>
    /// LZSS: flag bytes whose bits, from the lowest, mark a literal (set) or a back reference of
    /// two bytes (clear), then a uint checksum, the sum of the unpacked bytes.
    /// </summary>
    public static class LZSS
    {
        /// <summary>
        /// Unpacks one block of expectedSize bytes from the stream's current position.
        /// </summary>
        public static byte[] decompress(Stream input, uint expectedSize)
        {
            byte[] output = new byte[expectedSize];
            int op = 0;
            while (op < expectedSize)
            {
                int flags = LZO.next(input);
                for (int bit = 0; bit < 8 && op < expectedSize; bit++, flags >>= 1)
                {
                    if ((flags & 1) != 0)
                    {
                        output[op++] = (byte)LZO.next(input);
                        continue;
                    }
                    int b1 = LZO.next(input);
                    int b2 = LZO.next(input);
                    int from = op - (b1 | ((b2 & 0xF0) << 4));
                    for (int length = (b2 & 0x0F) + 3; length > 0 && op < expectedSize; length--, from++)
                    {
                        output[op++] = from < 0 ? (byte)0x20 : output[from];
                    }
                }
            }
            uint checksum = 0;
            for (int i = 0; i < output.Length; i++) checksum += output[i];
            if (new BinaryReader(input).ReadUInt32() != checksum)
            {
                throw new InvalidDataException("LZSS checksum does not match.");
            }
            return output;
        }

        /// <summary>
        /// Packs data into flag bytes, literals and back references, then the checksum.
        /// </summary>
        public static byte[] compress(byte[] data)
        {
            List<byte> output = new List<byte>();
            int[] lastSeen = new int[1 << 14];
            int flagAt = 0;
            uint checksum = 0;
            for (int pos = 0, item = 0; pos < data.Length; item++)
            {
                if (item % 8 == 0)
                {
                    flagAt = output.Count;
                    output.Add(0);
                }
                int distance, length;
                if (pos + 4 <= data.Length && Matcher.find(data, pos, lastSeen, 0xFFF, 18, out distance, out length))
                {
                    output.Add((byte)distance);
                    output.Add((byte)(((distance >> 4) & 0xF0) | (length - 3)));
                }
                else
                {
                    length = 1;
                    output[flagAt] |= (byte)(1 << (item % 8));
                    output.Add(data[pos]);
                }
                for (int i = 0; i < length; i++) checksum += data[pos + i];
                pos += length;
            }
            output.AddRange(System.BitConverter.GetBytes(checksum));
            return output.ToArray();
        }
    }


    /// <summary>
    /// Finds a back reference for the encoders: the last place the next 4 bytes stood.
    /// </summary>
    internal static class Matcher
    {
        internal static bool find(byte[] data, int pos, int[] lastSeen, int maxDistance, int maxLength, out int distance, out int length)
        {
            int hash = (int)(((uint)System.BitConverter.ToInt32(data, pos) * 2654435761u) >> 18);
            // lastSeen holds a position plus one, so 0 means none.
            int candidate = lastSeen[hash] - 1;
            lastSeen[hash] = pos + 1;
            distance = pos - candidate;
            length = 0;
            if (candidate < 0 || distance > maxDistance) return false;
            while (pos + length < data.Length && length < maxLength && data[candidate + length] == data[pos + length]) length++;
            return length >= 4;
        }
    }
}
