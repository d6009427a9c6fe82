/*
 * Tests readLZO and readLZSS on ZENTAVIOBinaryReader. They decode a block made by liblzo, check
 * the compressed Size each result reports and check that the stream is left just past the block.
 * They also cover raw storage below 1024 bytes, the LZSS checksum, cut blocks that must throw, and
 * compress followed by write reading back to the same bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ZENTAVIO.Tests
{
    public class CompressionTests
    {
        // python3-lzo's lzo.compress(Text(), 1, False): liblzo2's lzo1x_1 stream of Text().
        const string LiblzoBlock =
            "000a6c696e6520303a2074686520717569636b2062726f776e20666f780a8d0337396e00313439720032313a71003839" +
            "7200333539720034323a71003939720035363972003633397100373b80043a8504383a8504393a8504393a860431303a" +
            "8a0431313a8e0431313a920431323a960431333a9a0431343a9e0431343aa20431353aa60431363aab0431363839f206" +
            "31373bad04383bad04383bad04393aae0432303aae0432313aae0432313aae0432323aae0432333aae0432333aae0432" +
            "343aae0432353aae0432353aae0432363bad04373bad04383bad04383bad04393aae0433303aae0433303aae0433313a" +
            "ae0433323aae0433323aae0433333aae0433342aac04082062726f776e20666f780a110000";

        static byte[] Text()
        {
            return Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 50).Select(i => "line " + i * 7 + ": the quick brown fox\n")));
        }

        static ZENTAVIOBinaryReader Reader(byte[] bytes)
        {
            return new ZENTAVIOBinaryReader(new MemoryStream(bytes));
        }

        // 'A', then back references of distance 4 and length 18 until 1024 bytes: the first
        // reaches 3 bytes before the start, and the last is cut short when the output is full.
        static byte[] LzssBlock(out byte[] expected)
        {
            expected = Enumerable.Range(0, 1024).Select(i => (byte)(i % 4 == 0 ? 'A' : ' ')).ToArray();
            // The flag byte 0x01 makes the first item the literal 'A' and the next seven back
            // references. Every further group of eight items gets an all-zero flag byte.
            var block = new List<byte> { 0x01, (byte)'A' };
            for (int item = 1; item < 58; item++)
            {
                if (item % 8 == 0) block.Add(0x00);
                block.Add(4);
                block.Add(0x0F);
            }
            // The checksum is the sum of the output bytes: 256 'A' bytes at 65 plus 768 spaces at
            // 32, which is 41216, stored as four little-endian bytes on the usual platforms.
            block.AddRange(BitConverter.GetBytes((uint)expected.Sum(b => b)));
            return block.ToArray();
        }

        [Fact]
        public void LiblzoBlockDecodesAndTellsItsSize()
        {
            byte[] block = Convert.FromHexString(LiblzoBlock);
            // A trailing 0xAB shows that the reader stops at the block's end and consumes nothing
            // past it.
            var reader = Reader(block.Concat(new byte[] { 0xAB }).ToArray());
            CompressedData data = reader.readLZO((uint)Text().Length);
            Assert.Equal(Text(), data.uncompressedData);
            Assert.Equal((uint)block.Length, data.Size);
            Assert.Equal(0xAB, reader.ReadByte());
        }

        [Fact]
        public void LzssBlockFillsBeforeTheStartWithSpacesAndChecksItsSum()
        {
            byte[] expected;
            byte[] block = LzssBlock(out expected);
            CompressedData data = Reader(block).readLZSS(1024);
            Assert.Equal(expected, data.uncompressedData);
            Assert.Equal((uint)block.Length, data.Size);

            // Raising the low checksum byte by one makes the check fail.
            block[block.Length - 4]++;
            Assert.Throws<InvalidDataException>(() => Reader(block).readLZSS(1024));
        }

        [Fact]
        public void ShortBlocksAreRawAndCutBlocksThrow()
        {
            byte[] raw = Enumerable.Range(0, 1023).Select(i => (byte)i).ToArray();
            // Because 1023 is below 1024, the bytes are taken raw and Size equals the unpacked
            // length.
            CompressedData data = Reader(raw).readLZO(1023);
            Assert.Equal(raw, data.uncompressedData);
            Assert.Equal(1023u, data.Size);

            byte[] lzo = Convert.FromHexString(LiblzoBlock);
            // Only 1000 of the 1023 raw bytes are present.
            Assert.Throws<EndOfStreamException>(() => Reader(raw.Take(1000).ToArray()).readLZSS(1023));
            Assert.Throws<EndOfStreamException>(() => Reader(lzo.Take(lzo.Length - 2).ToArray()).readLZO((uint)Text().Length));
        }

        [Fact]
        public void CompressGivesSmallerBlocksThatReadBack()
        {
            // The first 60 of every 100 bytes are 'x', and the rest are i mod 7.
            byte[] repetitive = Enumerable.Range(0, 4096).Select(i => (byte)(i % 100 < 60 ? 'x' : i % 7)).ToArray();
            // Random runs, and copies of earlier bytes from near and far (beyond 16 KiB), so every
            // kind of literal run and match is written.
            var random = new Random(7);
            var mixed = new List<byte>();
            while (mixed.Count < 60000)
            {
                for (int n = random.Next(300); n > 0; n--) mixed.Add((byte)random.Next(256));
                // Copies reach back up to 39999 bytes, so some matches lie beyond 16 KiB.
                int from = Math.Max(0, mixed.Count - random.Next(1, 40000));
                for (int n = random.Next(4, 300); n > 0 && from < mixed.Count; n--) mixed.Add(mixed[from++]);
            }
            byte[] lzss;
            foreach (bool isLZO in new[] { true, false })
            {
                foreach (byte[] buffer in new[] { repetitive, mixed.ToArray() })
                {
                    // A block is decoded only to get a CompressedData of the matching kind, and
                    // its data is replaced on the next line.
                    CompressedData data = isLZO ? Reader(Convert.FromHexString(LiblzoBlock)).readLZO((uint)Text().Length) : Reader(LzssBlock(out lzss)).readLZSS(1024);
                    data.uncompressedData = buffer;
                    data.compress();
                    var stream = new MemoryStream();
                    data.write(new ZENTAVIOBinaryWriter(stream));
                    // Size must equal the number of bytes that write emits, and compressing must
                    // shrink the data.
                    Assert.Equal(data.Size, (uint)stream.Length);
                    Assert.True(stream.Length < buffer.Length);

                    var reader = Reader(stream.ToArray());
                    CompressedData back = isLZO ? reader.readLZO((uint)buffer.Length) : reader.readLZSS((uint)buffer.Length);
                    Assert.Equal(buffer, back.uncompressedData);
                    Assert.Equal(data.Size, back.Size);
                }
            }
        }
    }
}
