/*
 * Builds ODOL LOD data and whole ODOL files with the writer. Single LODs are read through
 * ODOL_LOD.read at format 48, and whole files through P3D.GetInstance or the ODOL constructor. The
 * tests check counts, height, sorting by resolution, conversion to an MLOD LOD and skeleton sizes.
 * They also check that writing returns the input byte for byte, and that every cut inside LOD data
 * throws EndOfStreamException.
 */
using System;
using System.IO;
using System.Linq;
using BISC.Decompressors;
using Xunit;

namespace ZENTAVIO.Tests
{
    public class OdolTests
    {
        const string Tex = "data\\b.paa", Mat = "data\\metal.rvmat";
        const P3D_Format F48 = P3D_Format.ODOL48;

        static byte[] Bytes(Action<ZENTAVIOBinaryWriter> fill)
        {
            var ms = new MemoryStream();
            var w = new ZENTAVIOBinaryWriter(ms);
            fill(w);
            w.Flush();
            return ms.ToArray();
        }

        static void Floats(ZENTAVIOBinaryWriter w, params float[] values)
        {
            foreach (float f in values) w.Write(f);
        }

        /// <summary>
        /// These are repeatable filler bytes whose values don't matter to the readers.
        /// </summary>
        static byte[] Pattern(int n) => Enumerable.Range(1, n).Select(i => (byte)(i * 37)).ToArray();

        // Under 1024 unpacked bytes a block is stored raw, from 1024 on as LZO.
        static void Block(ZENTAVIOBinaryWriter w, byte[] data) => w.Write(data.Length < 1024 ? data : LZO.compress(data));

        // n points at (i, i * yStep, -i) with UV (i / 100, 1 - i / 100); a triangle (0 1 2) and a
        // quad (3 4 5 6) in one section with texture 1 and material 0 (2 stages); selection "sel"
        // of face 1 and points 3, 4; one property; one keyframe; one UV set; st ST coords.
        static byte[] Lod(int n, float yStep, int st = 0) => Bytes(w =>
        {
            w.Write(0u); w.Write(0u); w.Write(0u);          // proxies, present bones, bone links
            w.Write((uint)n); w.Write(true); w.Write(0u);   // point properties, default fill
            w.Write(Pattern(48));
            // Texture index 1 is Tex, the texture that the section below refers to.
            w.Write(2u); w.writeAsciiz("data\\a.paa"); w.writeAsciiz(Tex);
            w.Write(1u); w.writeAsciiz(Mat); w.Write(11u);
            for (int i = 0; i < 25; i++) w.Write(i * 0.25f); // six colours, specularPower
            w.Write(1u); w.Write(2u); w.Write(3u); w.Write(4u); // shaders, mainLight, fogMode
            w.writeAsciiz("data\\metal.bisurf"); w.Write(5u);
            w.Write(2u); w.Write(1u);                       // stages, texGens
            // Each stage is written as 3u, a texture path and the stage number.
            for (uint s = 0; s < 2; s++) { w.Write(3u); w.writeAsciiz("data\\s" + s + ".paa"); w.Write(s); }
            // One stage transform is 4 + 48 = 52 bytes: an identity 3 x 3 block and then (0.5, 0,
            // 0).
            w.Write(1u); Floats(w, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0.5f, 0, 0);
            w.Write(0u); w.Write(0u);                       // edges
            // A triangle is 1 + 3 * 2 = 7 bytes and a quad is 1 + 4 * 2 = 9, for 16 in all.
            w.Write(2u); w.Write(16u); w.Write((ushort)0);  // polygons, 7 + 9 bytes
            w.Write((byte)3); foreach (ushort v in new ushort[] { 0, 1, 2 }) w.Write(v);
            w.Write((byte)4); foreach (ushort v in new ushort[] { 3, 4, 5, 6 }) w.Write(v);
            // The section spans polygon bytes 0 to 16, which covers both faces.
            w.Write(1u); w.Write(0); w.Write(16); w.Write((short)1); w.Write(0); w.Write(7u);
            w.Write(1u); w.writeAsciiz("sel"); w.Write(1u); w.Write((ushort)1);
            w.Write(2u); w.Write((ushort)3); w.Write((ushort)4);
            w.Write(1u); w.writeAsciiz("lodnoshadow"); w.writeAsciiz("1");
            // One keyframe has time 0.5 and two points, (1, 2, 3) and (4, 5, 6), so its Size is 8
            // + 24 = 32.
            w.Write(1u); w.Write(0.5f); w.Write(2u); Floats(w, 1, 2, 3, 4, 5, 6);
            w.Write(Pattern(13)); w.Write(99u);             // padding, size of rest data
            // With n = 100 the UVs take 800 bytes and stay raw, while the positions below take
            // 1200 bytes and go through LZO. With n = 8 both are raw.
            w.Write((uint)n); Block(w, Bytes(u => { for (int i = 0; i < n; i++) Floats(u, i / 100f, 1 - i / 100f); }));
            w.Write(1u);                                    // UV sets
            w.Write((uint)n); Block(w, Bytes(u => { for (int i = 0; i < n; i++) Floats(u, i, i * yStep, -i); }));
            w.Write((uint)n); w.Write(true); w.Write(0u);   // normals, default fill
            // Each ST coord takes 8 bytes, so st = 8 gives a 64-byte raw block.
            w.Write((uint)st); Block(w, Pattern(st * 8));  // ST coords (u, v)
            w.Write(0u); w.Write(0u);                       // anim infos, unknown
        });

        static ODOL_LOD Read(byte[] data, float resolution = 1)
        {
            var r = new ZENTAVIOBinaryReader(new MemoryStream(data));
            var lod = new ODOL_LOD();
            lod.read(r, F48, new LodType { resolution = resolution });
            // Read must consume exactly the LOD's bytes and no more.
            Assert.Equal(data.Length, r.Position);
            return lod;
        }

        static byte[] Odol(P3D_Format f, byte[] skeleton, uint dataOffset, params (float res, byte[] lod)[] lods) => Bytes(w =>
        {
            w.Write("ODOL".ToCharArray()); w.Write((uint)f); w.Write((uint)lods.Length);
            // Each LOD header entry is 4 + 4 + 4 + 40 = 52 bytes.
            foreach (var l in lods) { w.Write(7u); w.Write(2u); w.Write(l.res); for (uint i = 0; i < 10; i++) w.Write(i + 100); }
            // Up to the bools this part is 4 + 8 + 32 + 4 + 96 bytes. With the bools and the 6
            // filler bytes, the ODOL40 header block comes to 155.
            w.Write(Pattern(4)); Floats(w, 2.5f, 2.75f); w.Write(Pattern(32)); w.Write(0.8f);
            for (int i = 0; i < 24; i++) w.Write(i - 12f);  // eight vectors
            foreach (bool b in new[] { true, false, true, false, true }) w.Write(b);
            w.Write(Pattern(6));
            // Formats other than ODOL40 add 24 bytes, and ODOL48 adds 4 more, which gives 183.
            if (f != P3D_Format.ODOL40) { w.Write(Pattern(22)); w.Write(true); w.Write((byte)9); }
            if (f == F48) { w.Write(Pattern(3)); w.Write(true); }
            // dataOffset is the last header field, so the LOD data starts right at it: 16 + 52 per
            // LOD + the header block + the skeleton length.
            w.Write(skeleton); w.Write(dataOffset);
            foreach (var l in lods) w.Write(l.lod);
        });

        static T Open<T>(byte[] file, Func<string, T> open)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".p3d");
            File.WriteAllBytes(path, file);
            // The file is deleted once open returns, so the result must not read from the path
            // afterwards.
            try { return open(path); } finally { File.Delete(path); }
        }

        [Fact]
        public void Lod_ReadGivesCountsAndWritesSameBytes()
        {
            byte[] data = Lod(100, 0.5f);
            ODOL_LOD lod = Read(data);
            Assert.Equal(100u, lod.VertexCount);
            Assert.Equal(2u, lod.PolygonCount);
            Assert.Equal(2u, lod.TextureCount);
            Assert.Equal(1u, lod.MaterialCount);
            Assert.Equal(1u, lod.SectionCount);
            Assert.Equal(Mat, lod.Materials[0].materialName);
            // The y values run from 0 to 99 * 0.5 = 49.5.
            Assert.Equal(49.5f, lod.getHeight());
            Assert.Equal(data, Bytes(w => lod.write(w, F48)));
            Assert.Equal((uint)data.Length, lod.Size);
        }

        [Fact]
        public void Lod_RemoveMaterialsLeavesSectionsWithoutMaterial()
        {
            ODOL_LOD lod = Read(Lod(100, 0.5f));
            lod.removeMaterials();
            Assert.Equal(0u, lod.MaterialCount);
            byte[] data = Bytes(w => lod.write(w, F48));
            Assert.Equal((uint)data.Length, lod.Size);
            ODOL_LOD again = Read(data);
            Assert.Equal(0u, again.MaterialCount);
            // With no materials left, each face keeps its texture and gets an empty material.
            Assert.All(again.asP3DM(new ODOL_Skeleton()).faces, f =>
            {
                Assert.Equal("", f.material);
                Assert.Equal(Tex, f.texture);
            });
        }

        [Fact]
        public void Lod_SortOrdersByResolution()
        {
            byte[] data = Lod(8, 1);
            ODOL_LOD[] lods = { Read(data, 1000), Read(data, 1), Read(data, 2.5f) };
            // Array.Sort compares the LODs by resolution, whatever order they were read in.
            Array.Sort(lods);
            Assert.Equal(new[] { 1f, 2.5f, 1000f }, lods.Select(l => l.lodType.resolution));
        }

        [Fact]
        public void Lod_AsP3DMGivesPointsFacesAndTaggs()
        {
            MLOD_LOD m = Read(Lod(100, 0.5f), 2).asP3DM(new ODOL_Skeleton());
            Assert.Equal(2f, m.lodType.resolution);
            Assert.Equal(100u, m.nPoints);
            Assert.Equal((7f, 3.5f, -7f), (m.points[7].position.x, m.points[7].position.y, m.points[7].position.z));

            Assert.Equal(2u, m.nFaces);
            // Vertex order is reversed: triangle 0 1 2 becomes 2 1 0 and quad 3 4 5 6 becomes 6 5
            // 4 3.
            Assert.Equal(new uint[] { 2, 1, 0 }, m.faces[0].vertices.Take(3).Select(v => v.pointIndex));
            Assert.Equal(new uint[] { 6, 5, 4, 3 }, m.faces[1].vertices.Select(v => v.pointIndex));
            // The quad's first vertex is now point 6, which has the UV (0.06, 0.94).
            Assert.Equal((6 / 100f, 1 - 6 / 100f), (m.faces[1].vertices[0].u, m.faces[1].vertices[0].v));
            Assert.All(m.faces, f => Assert.Equal((Tex, Mat), (f.texture, f.material)));

            Assert.Equal(new[] { "#UVSet#", "#Property#", "sel", "#Animation#" }, m.taggs.Select(t => t.TaggName));
            var uv = (MLOD_UVSet_Tagg)m.taggs[0];
            // The size is the set number plus one (u, v) pair for each of the 3 + 4 face vertices,
            // which is 60.
            Assert.Equal(4u + 8 * 7, uv.DataSize);
            Assert.Equal(2 / 100f, uv.faceUVs[0][0, 0]);
            // The quad's last vertex is point 3, so its v is 1 - 0.03.
            Assert.Equal(1 - 3 / 100f, uv.faceUVs[1][3, 1]);
            var property = (MLOD_Property_Tagg)m.taggs[1];
            Assert.Equal(("lodnoshadow", "1"), (property.name, property.value));
            var selection = (MLOD_NamedSelection_Tagg)m.taggs[2];
            Assert.Equal(new[] { 3, 4 }, Enumerable.Range(0, 100).Where(i => selection.points[i] == 1));
            // Only face 1 was selected.
            Assert.Equal(new byte[] { 0, 1 }, selection.faces);
            var animation = (MLOD_Animation_Tagg)m.taggs[3];
            // The MLOD data size is the frame time plus two points of 12 bytes, which is 28.
            Assert.Equal((0.5f, 28u, 6f), (animation.frameTime, animation.DataSize, animation.framePoints[1].z));

            // Every DataSize fits its data: the LOD written as MLOD reads back whole.
            var ms = new MemoryStream();
            m.write(new ZENTAVIOBinaryWriter(ms));
            ms.Position = 0;
            var back = new MLOD_LOD();
            back.read(new ZENTAVIOBinaryReader(ms));
            Assert.Equal(ms.Length, ms.Position);
            Assert.Equal(4, back.taggs.Count);
        }

        [Fact]
        public void Skeleton_SizeIsBytesWritten()
        {
            byte[] named = Bytes(w =>
            {
                w.writeAsciiz("skel"); w.Write(true); w.Write(2u);
                // The two bones are written as pairs of strings, ("arm", "") and ("hand", "arm").
                w.writeAsciiz("arm"); w.writeAsciiz(""); w.writeAsciiz("hand"); w.writeAsciiz("arm");
            });
            foreach (byte[] data in new[] { new byte[] { 0 }, named })
            {
                // A trailing byte shows that read stops at the skeleton's end.
                var r = new ZENTAVIOBinaryReader(new MemoryStream(data.Append((byte)0xEE).ToArray()));
                var skeleton = new ODOL_Skeleton();
                skeleton.read(r);
                Assert.Equal(data.Length, r.Position);
                Assert.Equal(data, Bytes(skeleton.write));
                // The empty skeleton is the single zero byte, so its Size is 1.
                Assert.Equal((uint)data.Length, skeleton.Size);
            }
        }

        [Fact]
        public void Odol48_GetInstanceGivesHeightOfLowestResolutionAndWritesSameBytes()
        {
            // The first LOD in the file (resolution 5) is 99 high, the second (resolution 1) 24.75.
            byte[] file = Odol(F48, new byte[] { 0 }, 16 + 2 * 52 + 183 + 1, (5f, Lod(100, 1)), (1f, Lod(100, 0.25f)));
            // The heights are 99 and 24.75. getHeight gives the resolution-1 LOD's height even
            // though that LOD comes second in the file.
            var odol = Assert.IsType<ODOL>(Open(file, P3D.GetInstance));
            Assert.Equal(24.75, odol.getHeight());
            Assert.Equal(file, Bytes(odol.write));
        }

        [Fact]
        public void Odol40_NamedSkeletonAndSTCoordsRoundTripWithDataOffset()
        {
            byte[] skeleton = Bytes(w =>
            {
                w.writeAsciiz("skel"); w.Write(false); w.Write(1u); w.writeAsciiz("arm"); w.writeAsciiz("");
            });
            // The ODOL40 header block is 155 bytes because it lacks the 28 bytes that format 48
            // adds.
            uint dataOffset = 16 + 52 + 155 + (uint)skeleton.Length;
            byte[] file = Odol(P3D_Format.ODOL40, skeleton, dataOffset, (1f, Lod(8, 1, 8)));
            byte[] written = Bytes(Open(file, p => new ODOL(p)).write);
            Assert.Equal(file, written);
            // The uint written just before the LOD data holds dataOffset itself.
            Assert.Equal(dataOffset, BitConverter.ToUInt32(written, (int)dataOffset - 4));
        }

        [Fact]
        public void Odol_LodDataEndingEarlyThrows()
        {
            int dataOffset = 16 + 52 + 183 + 1;
            byte[] file = Odol(F48, new byte[] { 0 }, (uint)dataOffset, (1f, Lod(100, 1)));
            // Every cut inside the LOD: in counts, strings, padding, raw and LZO blocks.
            for (int cut = dataOffset; cut < file.Length; cut++)
            {
                // Every prefix from dataOffset onward ends somewhere inside the single LOD, and
                // each one must throw.
                Assert.Throws<EndOfStreamException>(() => Open(file[..cut], p => new ODOL(p)));
            }
        }
    }
}
