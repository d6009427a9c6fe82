/*
 * Builds a two-LOD MLOD file byte by byte with BinaryWriter and loads it through P3D.GetInstance.
 * The tests check points, faces and every kind of tagg. They also check that height comes from the
 * lowest-resolution LOD and that scale multiplies it. Writing the model reproduces the file
 * without its #Lock# tagg and reads back the same way, and foreign signatures and short files must
 * throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ZENTAVIO.Tests
{
    public class MlodTests : IDisposable
    {
        readonly List<string> files = new();

        public void Dispose() { foreach (var f in files) File.Delete(f); }

        string Save(byte[] bytes)
        {
            string path = Path.GetTempFileName();
            files.Add(path);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        static void Z(BinaryWriter w, string s, int len = 0)
        {
            // Write(char[]) uses UTF-8 by default, so ASCII text takes one byte per character. The
            // padding is always at least one zero byte and otherwise fills up to len. For example,
            // "class" with len 64 adds 59 zeros.
            w.Write(s.ToCharArray());
            w.Write(new byte[Math.Max(1, len - s.Length)]);
        }

        /// <summary>
        /// Each tagg starts with a true byte, then its name with a terminator, then the size of its
        /// data.
        /// </summary>
        static void Tagg(BinaryWriter w, string name, int size) { w.Write(true); Z(w, name); w.Write((uint)size); }

        // One LOD with one face over all its points (3 or 4), the taggs and a 4-byte #Lock#.
        static void Lod(BinaryWriter w, float resolution, float[] ys, bool withLock)
        {
            int n = ys.Length;
            w.Write("P3DM"u8); w.Write(28u); w.Write(256u);
            w.Write((uint)n); w.Write(1u); w.Write(1u); w.Write(0u);
            // Point i lies at (i, ys[i], 0.5 * i), followed by a zero uint.
            for (int i = 0; i < n; i++) { w.Write((float)i); w.Write(ys[i]); w.Write(0.5f * i); w.Write(0u); }
            w.Write(0f); w.Write(0f); w.Write(1f);
            w.Write((uint)n);
            // A face always has four vertex slots. For a triangle the fourth slot wraps back to
            // point 0 through i % n.
            for (int i = 0; i < 4; i++) { w.Write((uint)(i % n)); w.Write(0u); w.Write(0f); w.Write(0f); }
            w.Write(0u); Z(w, "tex.paa"); Z(w, "");
            w.Write("TAGG"u8);
            // The size 128 is two fixed 64-byte fields, the name and the value.
            Tagg(w, "#Property#", 128); Z(w, "class", 64); Z(w, "house", 64);
            Tagg(w, "#Mass#", 4 * n);
            for (int i = 0; i < n; i++) w.Write(10f + i);
            // This holds the set number, then u and v for each vertex. For the triangle the pairs
            // are (0, 1), (0.25, 0.75) and (0.5, 0.5).
            Tagg(w, "#UVSet#", 4 + 8 * n); w.Write(1u);
            for (int i = 0; i < n; i++) { w.Write(0.25f * i); w.Write(1 - 0.25f * i); }
            Tagg(w, "#SharpEdges#", 8); w.Write(0u); w.Write((uint)n - 1);
            // The 40 bytes are the frame time plus nine floats, which make three points. Point 2
            // is (6, 7, 8).
            Tagg(w, "#Animation#", 40); w.Write(0.5f);
            for (int k = 0; k < 9; k++) w.Write((float)k);
            // There is one weight byte per point and then one byte for the single face.
            Tagg(w, "#Selected#", n + 1);
            for (int i = 0; i < n; i++) w.Write((byte)(i + 1));
            w.Write((byte)7);
            if (withLock) { Tagg(w, "#Lock#", 4); w.Write(0x01020304u); }
            Tagg(w, "wheel", n + 1);
            for (int i = 0; i < n; i++) w.Write((byte)(i % 2));
            w.Write((byte)1);
            Tagg(w, "#EndOfFile#", 0);
            // The resolution follows the #EndOfFile# tagg.
            w.Write(resolution);
        }

        // The resolution-2 quad (y extent 10) comes before the resolution-1 triangle (y extent 3).
        static byte[] Build(bool withLock)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // The header gives the signature, then 257, then the number of LODs.
            w.Write("MLOD"u8); w.Write(257u); w.Write(2u);
            Lod(w, 2, new[] { 0f, 10f, 10f, 0f }, withLock);
            Lod(w, 1, new[] { -1f, 2f, 0.5f }, withLock);
            return ms.ToArray();
        }

        static MLOD_LOD[] Lods(MLOD m) =>
            (MLOD_LOD[])typeof(MLOD).GetField("lods", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);

        static byte[] Write(MLOD m)
        {
            var ms = new MemoryStream();
            var w = new ZENTAVIOBinaryWriter(ms);
            m.write(w);
            w.Flush();
            return ms.ToArray();
        }

        static void CheckModel(MLOD m)
        {
            MLOD_LOD[] lods = Lods(m);
            // The LODs stay in file order, and the face vertex counts show the quad first.
            Assert.Equal(new[] { 2f, 1f }, lods.Select(l => l.lodType.resolution));
            Assert.Equal(new uint[] { 4, 3 }, lods.Select(l => l.faces[0].nVertices));
            MLOD_LOD lod = lods[1];
            Assert.Equal((1f, 2f, 0.5f), (lod.points[1].position.x, lod.points[1].position.y, lod.points[1].position.z));
            Assert.Equal("tex.paa", lod.faces[0].texture);
            foreach (MLOD_LOD l in lods)
                Assert.Equal("#Property# #Mass# #UVSet# #SharpEdges# #Animation# #Selected# wheel",
                    string.Join(" ", l.taggs.Select(t => t.TaggName)));  // ordinal, unlike a string list

            // The #Lock# and #EndOfFile# taggs are not kept in the list, so the index of each tagg
            // follows the order they were written in.
            var t = lod.taggs;
            var prop = (MLOD_Property_Tagg)t[0];
            Assert.Equal(("class", "house"), (prop.name, prop.value));
            Assert.Equal(new[] { 10f, 11f, 12f }, ((MLOD_Mass_Tagg)t[1]).mass);
            var uv = (MLOD_UVSet_Tagg)t[2];
            Assert.Equal(1u, uv.uvSetNr);
            Assert.Equal(new[] { 0f, 1f, 0.25f, 0.75f, 0.5f, 0.5f }, uv.faceUVs.Single().Cast<float>());
            // The single sharp edge joins points 0 and n - 1, which is 0 and 2 for the triangle.
            Assert.Equal(new uint[] { 0, 2 }, ((MLOD_SharpEdges_Tagg)t[3]).pointIndices.Cast<uint>());
            var anim = (MLOD_Animation_Tagg)t[4];
            Assert.Equal((0.5f, 3), (anim.frameTime, anim.framePoints.Length));
            Assert.Equal(new[] { 6f, 7f, 8f }, new[] { anim.framePoints[2].x, anim.framePoints[2].y, anim.framePoints[2].z });
            var sel = (MLOD_Selected_Tagg)t[5];
            Assert.Equal(new byte[] { 1, 2, 3 }, sel.weightedPoints);
            Assert.Equal(new byte[] { 7 }, sel.faces);
            var wheel = (MLOD_NamedSelection_Tagg)t[6];
            Assert.Equal(new byte[] { 0, 1, 0 }, wheel.points);
            Assert.Equal(new byte[] { 1 }, wheel.faces);
        }

        [Fact]
        public void GetInstance_ReadsTaggsAndStepsOverLock()
        {
            CheckModel(Assert.IsType<MLOD>(P3D.GetInstance(Save(Build(true)))));
        }

        [Fact]
        public void GetHeight_TakesLowestResolutionLod_AndScaleDoublesIt()
        {
            P3D model = P3D.GetInstance(Save(Build(true)));
            // The resolution-1 triangle spans y from -1 to 2, so the height is 3 rather than the
            // quad's 10.
            Assert.Equal(3, model.getHeight(), 5);
            model.scale(2);
            Assert.Equal(6, model.getHeight(), 5);
        }

        [Fact]
        public void Write_GivesTheFileWithoutLock_ThatReadsBackAndWritesTheSame()
        {
            byte[] written = Write((MLOD)P3D.GetInstance(Save(Build(true))));
            // Writing reproduces the source file byte for byte, except for the #Lock# taggs.
            Assert.Equal(Build(false), written);
            var again = (MLOD)P3D.GetInstance(Save(written));
            CheckModel(again);
            Assert.Equal(written, Write(again));

            // A property name longer than its 64-byte field is cut to the field.
            ((MLOD_Property_Tagg)Lods(again)[0].taggs[0]).name = new string('n', 70);
            MLOD_LOD[] cut = Lods((MLOD)P3D.GetInstance(Save(Write(again))));
            Assert.Equal(new string('n', 64), ((MLOD_Property_Tagg)cut[0].taggs[0]).name);
            // The cut name fills all 64 bytes with no room for a terminator, and the file length
            // stays the same.
            Assert.Equal(written.Length, Write(again).Length);
        }

        [Theory]
        [InlineData(new byte[] { (byte)'A', (byte)'B', (byte)'C', (byte)'D', 1, 1, 0, 0 })]
        [InlineData(new byte[] { (byte)'M', (byte)'L' })]
        public void GetInstance_ThrowsOnForeignSignatureOrShortFile(byte[] bytes)
        {
            string path = Save(bytes);
            // ThrowsAny accepts any exception type. The 2-byte file is too short to hold the
            // four-byte signature.
            Assert.ThrowsAny<Exception>(() => P3D.GetInstance(path));
        }
    }
}
