/*
 * Builds PBO archives, RTM animations and OPRW terrains in memory, saves each one to a temporary
 * file and opens it with PBO, RTM or OPRW_ArmA. The tests then compare what was parsed with what
 * was written, and they reach private PBO fields through reflection. Blocks of 1024 bytes or more
 * are compressed with LZO or LZSS to follow the readers' size rule. Each test instance records its
 * files, and Dispose deletes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BISC.Decompressors;
using Xunit;

namespace ZENTAVIO.Tests
{
    public class ArchiveAnimationTerrainTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it after the test, so this list
        /// only ever holds that test's files.
        /// </summary>
        private readonly List<string> files = new List<string>();

        public void Dispose()
        {
            foreach (var f in files) File.Delete(f);
        }

        private string Save(byte[] bytes)
        {
            // A GUID name keeps tests that run in parallel from writing to the same file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            File.WriteAllBytes(path, bytes);
            files.Add(path);
            return path;
        }

        private static byte[] Build(Action<ZENTAVIOBinaryWriter> write)
        {
            var ms = new MemoryStream();
            // Disposing the writer flushes it and closes the stream, but ToArray still works on a
            // closed MemoryStream.
            using (var w = new ZENTAVIOBinaryWriter(ms)) write(w);
            return ms.ToArray();
        }

        /// <summary>
        /// These are repeatable filler bytes, i * seed mod 251. For example, Bytes(4, 7) gives 0,
        /// 7, 14, 21.
        /// </summary>
        private static byte[] Bytes(int n, int seed) =>
            Enumerable.Range(0, n).Select(i => (byte)(i * seed % 251)).ToArray();

        /// <summary>
        /// Copies the raw memory of a primitive array, so 512 ushorts become 1024 bytes in the
        /// machine's byte order.
        /// </summary>
        private static byte[] Raw(Array a)
        {
            var b = new byte[Buffer.ByteLength(a)];
            Buffer.BlockCopy(a, 0, b, 0, b.Length);
            return b;
        }

        // Under 1024 unpacked bytes a block is stored raw.
        private static byte[] Block(byte[] data, bool lzo) =>
            data.Length < 1024 ? data : lzo ? LZO.compress(data) : LZSS.compress(data);

        // ---- PBO ----

        private static readonly byte[] DataA = Encoding.ASCII.GetBytes("hello"), DataB = Bytes(8, 9);

        private static void Entry(ZENTAVIOBinaryWriter w, string name, uint method, uint size)
        {
            // The size is written twice, so the entry's data size is the same whichever of the two
            // fields the reader takes it from. An empty name gives 1 + 20 = 21 bytes.
            w.writeAsciiz(name); w.Write(method); w.Write(size); w.Write(0u); w.Write(7u); w.Write(size);
        }

        private static void Header(ZENTAVIOBinaryWriter w, params string[] pairs)
        {
            // A leading entry with an empty name and this method value starts the header. It is
            // followed by key/value strings and ends with an empty string.
            Entry(w, "", 0x56657273, 0);
            foreach (var s in pairs) w.writeAsciiz(s);
            w.writeAsciiz("");
        }

        // 26 + 30 + 21 bytes: two entries and the terminator.
        private static void EntryList(ZENTAVIOBinaryWriter w)
        {
            Entry(w, "a.txt", 0, 5); Entry(w, "dir\\b.bin", 0, 8); Entry(w, "", 0, 0);
        }

        private static byte[] PlainPbo(bool header) => Build(w =>
        {
            if (header) Header(w, "prefix", "x\\y", "version", "1");
            // The file data follows the entry list with no gap, and it is stored in entry order.
            EntryList(w); w.Write(DataA); w.Write(DataB);
        });

        /// <summary>
        /// This fails with a NullReferenceException if no private instance field has the given
        /// name.
        /// </summary>
        private static T Field<T>(PBO pbo, string name) =>
            (T)typeof(PBO).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pbo);

        private static void AssertEntries(PBO pbo)
        {
            var entries = Field<LinkedList<PBO_Entry>>(pbo, "entries");
            // The terminator entry with an empty name is kept as a third entry.
            Assert.Equal(new[] { "a.txt", "dir\\b.bin", "" }, entries.Select(e => e.fileName));
            Assert.Equal(new uint[] { 5, 8, 0 }, entries.Select(e => e.dataSize));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)] // no product header: the first entry is a file entry
        public void Pbo_ReadsEntriesAndDataPosition(bool productHeader)
        {
            byte[] bytes = PlainPbo(productHeader);
            var pbo = new PBO(Save(bytes));
            AssertEntries(pbo);
            // With the header, dataPos is 43 + 77 = 120, and without it 77. Either way the 13
            // bytes that remain are exactly the two files.
            Assert.Equal(DataA.Concat(DataB), bytes.Skip((int)Field<uint>(pbo, "dataPos")));
        }

        [Fact]
        public void Pbo_Vbs2_DecryptsEntryList()
        {
            // Aes.Create defaults to CBC with PKCS7 padding, and the IV written just before the
            // cipher text is the one used here.
            byte[] iv = Bytes(16, 7), plain = Build(EntryList), cipher;
            using (var aes = Aes.Create())
                cipher = aes.CreateEncryptor(new byte[16], iv).TransformFinalBlock(plain, 0, plain.Length);
            byte[] bytes = Build(w =>
            {
                Header(w, "prefix", "x", "encryption", "vbs2");
                w.Write(1u); w.Write(6u); w.Write(Bytes(6, 3)); // check block of 6 bytes
                w.Write(iv); w.Write(cipher);
            });
            AssertEntries(new PBO(Save(bytes)));
        }

        [Theory]
        [InlineData(13 + 10)]      // inside the terminator's numbers
        [InlineData(13 + 21 + 25)] // inside the second entry's name
        public void Pbo_EndingInsideEntryList_Throws(int cut)
        {
            byte[] bytes = PlainPbo(true);
            // The range ^cut drops the last cut bytes. Thirteen of them are data, so 23 leaves the
            // terminator's name and 10 of its 20 number bytes, and 59 removes the terminator and
            // 25 of the second entry's 30 bytes.
            Assert.Throws<EndOfStreamException>(() => new PBO(Save(bytes[..^cut])));
        }

        // ---- RTM ----

        private static readonly byte[][] Frames = { Bytes(2 * 14, 3), Bytes(80 * 14, 5), Bytes(3 * 14, 7) };

        private static byte[] Rtm(string signature) => Build(w =>
        {
            // After the four-byte signature come 17 zero bytes, the frame count and then 8 more
            // zero bytes.
            w.Write(Encoding.ASCII.GetBytes(signature)); w.Write(new byte[17]);
            w.Write((uint)Frames.Length); w.Write(new byte[8]);
            w.Write(2u); w.writeAsciiz("spine"); w.writeAsciiz("head");
            w.Write(2u); w.Write(0u); w.Write(1u); // bone indices
            // Each frame is 14 bytes per item and is preceded by its item count. Only the
            // 1120-byte frame reaches 1024 bytes and gets compressed, while the 28- and 42-byte
            // frames are stored raw.
            foreach (var f in Frames) { w.Write((uint)(f.Length / 14)); w.Write(Block(f, true)); }
        });

        [Fact]
        public void Rtm_ReadsFramesBonesAndOrientation()
        {
            var rtm = new RTM(Save(Rtm("BMTR")));
            Assert.Equal(3u, rtm.getFrameCount());
            Assert.Equal(new[] { "spine", "head" }, rtm.getBones());
            Assert.Equal(Frames[1], rtm.getBoneOrientationData(1)); // 1120 bytes, LZO
            Assert.Equal(Frames[2], rtm.getBoneOrientationData(2));
            // Frames are indexed from zero, so index 3 is past the last of the three frames and
            // gives null.
            Assert.Null(rtm.getBoneOrientationData(3));
        }

        [Fact]
        public void Rtm_WrongSignature_Throws()
        {
            // Assert.Throws requires the exact type Exception, so a subclass thrown here would
            // fail the test.
            Assert.Throws<Exception>(() => new RTM(Save(Rtm("BMTX"))));
        }

        // ---- OPRW ----

        private static readonly string[] Models = { "a\\rock.p3d", "a\\tree.p3d" }, Materials = { "m\\grass.rvmat", "m\\sand.rvmat" };
        private static float[] Heights(uint grid) => Enumerable.Range(0, (int)(grid * grid)).Select(i => i * 1.5f - 3).ToArray();
        private static readonly float[] PeakValues = Enumerable.Range(0, 9).Select(i => i + 0.25f).ToArray();
        // 32 x 16 ushorts = 1024 bytes, so this grid is packed.
        private static readonly ushort[] Indices = Enumerable.Range(0, 512).Select(i => (ushort)(i % 2)).ToArray();

        private static void Grid(ZENTAVIOBinaryWriter w, ushort[] values, uint cols, bool lzo)
        {
            // The rows are counted as the value count divided by the columns. The 512 indices over
            // 32 columns give 16 rows, and 1024 raw bytes.
            w.Write(true); w.Write(cols); w.Write((uint)values.Length / cols); w.Write(Block(Raw(values), lzo));
        }

        // grid x grid points, 32 x 32 texture grid.
        private static byte[] Terrain(uint version, uint grid) => Build(w =>
        {
            // Version 24 blocks use LZO, while every other version uses LZSS.
            bool lzo = version == 24;
            w.Write(Encoding.ASCII.GetBytes("OPRW")); w.Write(version);
            w.Write(32u); w.Write(32u); w.Write(grid); w.Write(grid); w.Write(50f);
            Grid(w, Indices.Select(i => (ushort)(i + 5)).ToArray(), 32, lzo);
            Grid(w, new ushort[] { 1, 2, 3, 4 }, 2, lzo);
            // The count 3 is followed by three points of three floats each, nine floats in all.
            w.Write(3u); foreach (var f in PeakValues) w.Write(f);
            Grid(w, Indices, 32, lzo);
            // With grid 4 under LZO this is 16 bytes and stays raw. Otherwise it is 2048 bytes and
            // gets compressed.
            w.Write(Block(Bytes(lzo ? (int)(grid * grid) : 32 * 32 * 2, 3), lzo)); // packed random
            w.Write(Block(Bytes((int)(grid * grid), 4), lzo));
            w.Write(Block(Raw(Heights(grid)), lzo));
            // Each material name is followed by one zero byte.
            w.Write(2u); foreach (var m in Materials) { w.writeAsciiz(m); w.Write((byte)0); }
            w.Write(2u); foreach (var m in Models) w.writeAsciiz(m);
            w.Write(1u); w.writeAsciiz("House"); w.writeAsciiz(Models[0]); w.Write(new byte[16]);
            Grid(w, new ushort[] { 9, 9 }, 1, lzo);
            // Each object below takes 4 + 4 + 48 = 56 bytes, namely the ID, the model index and 12
            // floats.
            w.Write(2u * 56); // size of objects
            Grid(w, new ushort[] { 8, 8 }, 2, lzo);
            w.Write(4u);      // size of map infos
            w.Write(Block(Bytes(32 * 32, 5), lzo));
            w.Write(Block(Bytes((int)(grid * grid), 6), lzo));
            // 101 is the highest object ID written below.
            w.Write(101u); w.Write(8u); w.Write(new byte[8]); // max object id, road nets
            for (uint i = 0; i < 2; i++)
            {
                // IDs 100 and 101 get model indices 1 and 0, so the object order reverses the
                // model list.
                w.Write(100 + i); w.Write(1 - i);
                // Object i gets the floats i * 12 to i * 12 + 11, so object 1's matrix is 12 to
                // 23.
                for (int j = 0; j < 12; j++) w.Write(i * 12f + j);
            }
            w.Write(new byte[4]); // map infos
        });

        private static void AssertObjectsIndicesAndElevation(OPRW_ArmA t, uint grid)
        {
            var elevation = t.getElevation().floatArray; // also writes ElevationBytes.txt here
            Assert.Equal(((int)grid, (int)grid), (elevation.GetLength(0), elevation.GetLength(1)));
            Assert.Equal(Heights(grid), elevation.Cast<float>());
            Assert.Equal(Models, t.getModels());
            var objects = t.getObjects();
            Assert.Equal(new uint[] { 100, 101 }, objects.Select(o => o.ID));
            Assert.Equal(new[] { Models[1], Models[0] }, objects.Select(o => o.modelPath));
            Assert.Equal(Enumerable.Range(12, 12).Select(j => (float)j), objects[1].matrix);
            var indices = t.getMaterialIndices();
            // The material indices come back as 16 rows by 32 columns, matching the 32-column grid
            // written earlier.
            Assert.Equal((16, 32), (indices.GetLength(0), indices.GetLength(1)));
            Assert.Equal(Indices, indices.Cast<ushort>());
        }

        [Fact]
        public void Oprw24_ReadsAllSections()
        {
            var t = new OPRW_ArmA(Save(Terrain(24, 4)));
            // Peaks and materials are only checked for version 24.
            Assert.Equal(PeakValues, t.getPeaks().Cast<float>());
            Assert.Equal(Materials, t.getMaterials());
            AssertObjectsIndicesAndElevation(t, 4);
        }

        [Fact]
        public void Oprw17_LzssBlocks_ReadsModelsObjectsIndicesAndElevation()
        {
            // 16 x 16 heights are 1024 bytes, so the elevation block is LZSS too.
            AssertObjectsIndicesAndElevation(new OPRW_ArmA(Save(Terrain(17, 16))), 16);
        }

        [Fact]
        public void Oprw19_Throws()
        {
            // Version 19 is rejected, and the exception must be exactly Exception.
            Assert.Throws<Exception>(() => new OPRW_ArmA(Save(Terrain(19, 4))));
        }
    }
}
