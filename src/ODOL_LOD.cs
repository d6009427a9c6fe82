/*
 * Loads one level of detail of a binary model from a reader, field by field, in the exact order
 * the stream stores them, and keeps the counts and arrays so write can emit them back in the same
 * order. Bulk arrays such as edges, vertices and texture coordinates are held as CompressedData.
 * They are LZO blocks for ODOL47 and later and LZSS blocks before that, and each is sized by its
 * element count times its element width. read must run before anything else, because every other
 * member walks the arrays and uncompressed bytes it fills. asP3DM turns the LOD into an editable
 * MLOD_LOD with faces and tags, and asModel3D builds a WPF mesh from it. scale, getHeight and
 * removeMaterials edit or measure the loaded data in place.
 */
namespace ZENTAVIO
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public partial struct ODOL_LOD : IComparable<ODOL_LOD>
    {        
        //Others
        public LodType lodType;
        /// <summary>
        /// Each count is read straight from the stream and reused as the loop bound in write and
        /// Size, so it must stay equal to the length of its array.
        /// </summary>
        private uint nProxies;
        private ODOL_Proxy[] proxies;
        private uint nPresentBones;
        private uint[] presentBones;
        private uint nBoneLinks;
        private uint[][] boneLinks;
        private ODOL_PointProperties pointProperties;
        /// <summary>
        /// Read as 48 raw bytes and written back unchanged.
        /// </summary>
        private byte[] unk1; //48 Bytes
        //Textures & Materials
        private uint nTextures;
        private string[] textures;
        private uint nMaterials;
        private ODOL_Material[] materials;
        /// <summary>
        /// Returns the internal array itself, so changes to its elements reach this LOD; it is null
        /// after removeMaterials.
        /// </summary>
        public ODOL_Material[] Materials
        {
            get
            {
                return this.materials;
            }
        }
        //Edges
        private uint nEdges1;
        /// <summary>
        /// Holds nEdges1 two-byte values; its uncompressed size is nEdges1*2 bytes.
        /// </summary>
        private CompressedData edges1; //short
        private uint nEdges2;
        private CompressedData edges2; //short
        //Polygons 
        private ODOL_Polygons polygons;
        public uint VertexCount
        {
            get
            {
                return this.nVertices;
            }
        }
        public uint SectionCount
        {
            get
            {
                return this.nSections;
            }
        }
        public uint TextureCount
        {
            get
            {
                return this.nTextures;
            }
        }

        public uint PolygonCount
        {
            get
            {
                return this.polygons.nPolygons;
            }
        }
        public uint MaterialCount
        {
            get
            {
                return this.nMaterials;
            }
        }
        //Section
        private uint nSections;
        /// <summary>
        /// A section's textureIndex or materialIndex of -1 means it has no texture or material;
        /// asP3DM then uses an empty name.
        /// </summary>
        private ODOL_Section[] sections;
        //Named Selections
        private uint nNamedSelections;
        private ODOL_NamedSelection[] namedSelections;
        //Named Properties
        private uint nNamedProperties;
        /// <summary>
        /// Row i keeps the property name at [i,0] and its value at [i,1].
        /// </summary>
        private string[,] namedProperties;
        //Keyframe
        private uint nFrames;
        private ODOL_Keyframe[] frames;
        //Unk Data
        private byte[] unk2; //13 Bytes
        //Rest Data
        private uint sizeOfRestData;
        //UV Sets
        private uint nUVSets;
        private ODOL_UV[] uvSets;
        //Vertices
        private uint nVertices;
        /// <summary>
        /// Twelve bytes per vertex, X then Y then Z as floats, so vertex i starts at byte i*12 of
        /// uncompressedData.
        /// </summary>
        public CompressedData vertices; //float: X,Y,Z

        /// <summary>
        /// Adds a constant 129 bytes, 4 bytes per present bone, a 4-byte count per bone link and
        /// two null terminators per named property, plus the sizes of every nested block and
        /// string. For example, textures "a.paa" and "b" add 6 + 2 = 8 bytes.
        /// </summary>
        public uint Size
        {
            get
            {
                //ODOL_LOD's own data
                uint totalLodSize = 129u + 4*this.nPresentBones + 4*this.nBoneLinks + this.pointProperties.Size + this.edges1.Size + this.edges2.Size + this.polygons.Size + 2*this.nNamedProperties + this.vertices.Size + this.normals.Size + this.STCoords.Size + this.animInfo.Size + this.unkData.Size;
                //Skeleton Data
                for (int i = 0; i < this.nProxies; i++)
                {
                    totalLodSize += this.proxies[i].Size;
                }
                for (int i = 0; i < this.nBoneLinks; i++)
                {
                    // Four bytes per link; each list's own count prefix was already counted as
                    // 4*nBoneLinks above.
                    totalLodSize += (uint) (this.boneLinks[i].Length*4);
                }
                //Textures
                for (int i = 0; i < this.nTextures; i++)
                {
                    // The extra byte is the null terminator that writeAsciiz appends.
                    totalLodSize += (uint) (this.textures[i].Length+1);
                }
                //Metials
                for (int i = 0; i < this.nMaterials; i++)
                {
                    totalLodSize += this.materials[i].Size;
                }
                //Sections
                for (int i = 0; i < this.nSections; i++)
                {
                    totalLodSize += this.sections[i].Size;
                }
                //Named Selections
                for (int i = 0; i < this.nNamedSelections; i++)
                {
                    totalLodSize += this.namedSelections[i].Size;
                }
                //Selection Properties
                for (int i = 0; i < this.nNamedProperties; i++)
                {
                    // Only the characters are added here; the two terminators per pair were
                    // counted as 2*nNamedProperties.
                    totalLodSize += (uint) (this.namedProperties[i, 0].Length + this.namedProperties[i, 1].Length);
                }
                //Keyframes
                for (int i = 0; i < this.nFrames; i++)
                {
                    totalLodSize += this.frames[i].Size;
                }
                //UV Data
                for (int i = 0; i < this.nUVSets; i++)
                {
                    totalLodSize += this.uvSets[i].Size;
                }
                return totalLodSize;
            }
        }

        //Normals
        private ODOL_Normals normals;

        private uint nSTCoords;
        /// <summary>
        /// Two floats per entry, so nSTCoords*8 bytes uncompressed.
        /// </summary>
        private CompressedData STCoords; //float: U,V

        private uint nAnimInfos;
        /// <summary>
        /// Three floats per entry (12 bytes), read as nAnimInfos*3*4.
        /// </summary>
        public CompressedData animInfo;

        /// <summary>
        /// Each entry is eight floats, so nUnk*32 bytes.
        /// </summary>
        private uint nUnk; //Size 32 Bytes
        public CompressedData unkData;

        /// <summary>
        /// Consumes the stream strictly in its stored order, so moving any step shifts every later
        /// field. p3dType picks the compression of each bulk block and is passed to the nested
        /// readers that depend on it. lodType comes from the caller and is not read from the
        /// stream.
        /// </summary>
        public void read(ZENTAVIOBinaryReader input, P3D_Format p3dType, LodType lodType)
        {
            this.lodType = lodType;
            //Proxy
            this.nProxies = input.ReadUInt32();
            this.proxies = new ODOL_Proxy[this.nProxies];
            for (int i = 0; i < this.nProxies; i++)
            {
                this.proxies[i].read(input);
            }

            //Present Bones
            this.nPresentBones = input.ReadUInt32();
            this.presentBones = new uint[this.nPresentBones];
            for (int i = 0; i < this.nPresentBones; i++)
            {
                this.presentBones[i] = input.ReadUInt32();
            }
            //Bone Links
            this.nBoneLinks = input.ReadUInt32();
            this.boneLinks = new uint[this.nBoneLinks][];
            for (int i = 0; i < this.nBoneLinks; i++)
            {
                // Each bone has its own link count, so the inner arrays can differ in length.
                uint nLinks = input.ReadUInt32();
                this.boneLinks[i] = new uint[nLinks];
                for (int j = 0; j < nLinks; j++)
                {
                    this.boneLinks[i][j] = input.ReadUInt32();
                }
            }
            //Point Properties
            this.pointProperties.read(input, p3dType);
            //Padding 1
            this.unk1 = input.ReadBytes(48);
            //Textures
            this.nTextures = input.ReadUInt32();
            this.textures = new string[this.nTextures];
            for (int i = 0; i < this.nTextures; i++)
            {
                this.textures[i] = input.readAsciiz();
            }
            //Materials
            this.nMaterials = input.ReadUInt32();
            this.materials = new ODOL_Material[this.nMaterials];
            for (int i = 0; i < this.nMaterials; i++)
            {
                this.materials[i].read(input);
            }
            //Edges 1
            this.nEdges1 = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                // ODOL47, 48 and 49 use LZO, and all older ODOL versions use LZSS. The argument is
                // the uncompressed byte count; for example, 100 edges give 200 bytes.
                this.edges1 = input.readLZO(this.nEdges1*2);
            }
            else
            {
                this.edges1 = input.readLZSS(this.nEdges1*2);
            }
            //Edges 2
            this.nEdges2 = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                this.edges2 = input.readLZO(this.nEdges2*2);
            }
            else
            {
                this.edges2 = input.readLZSS(this.nEdges2*2);
            }
            //Polygon
            this.polygons.read(input);
            //Sections
            this.nSections = input.ReadUInt32();
            this.sections = new ODOL_Section[this.nSections];
            for (int i = 0; i < this.nSections; i++)
            {
                this.sections[i].read(input);
            }
            //Named Selctions
            this.nNamedSelections = input.ReadUInt32();
            this.namedSelections = new ODOL_NamedSelection[this.nNamedSelections];
            for (int i = 0; i < this.nNamedSelections; i++)
            {
                this.namedSelections[i].read(input, p3dType);
            }
            //Named Properties
            this.nNamedProperties = input.ReadUInt32();
            this.namedProperties = new string[this.nNamedProperties, 2];
            for (int i = 0; i < this.nNamedProperties; i++)
            {
                this.namedProperties[i, 0] = input.readAsciiz();
                this.namedProperties[i, 1] = input.readAsciiz();
            }
            //Keyframes
            this.nFrames = input.ReadUInt32();
            this.frames = new ODOL_Keyframe[this.nFrames];
            for (int i = 0; i < this.nFrames; i++)
            {
                this.frames[i].read(input);
            }
            //Padding2
            this.unk2 = input.ReadBytes(13);
            //Rest Data Size
            this.sizeOfRestData = input.ReadUInt32();
            //UV Sets
            ODOL_UV firstUV = new ODOL_UV();
            // The first UV set sits in the stream before the UV set count, so it is read into a
            // temporary and placed at index 0 once the array exists. The stored count includes
            // this set, which is why the loop starts at 1.
            firstUV.read(input, p3dType);
            this.nUVSets = input.ReadUInt32();
            this.uvSets = new ODOL_UV[this.nUVSets];
            this.uvSets[0] = firstUV;
            for (int j = 1; j < this.nUVSets; j++)
            {
                this.uvSets[j].read(input, p3dType);
            }
            //Vertices
            this.nVertices = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                // Three floats of four bytes each per vertex; for example, 10 vertices give 120
                // bytes.
                this.vertices = input.readLZO(this.nVertices*3*4);
            }
            else
            {
                this.vertices = input.readLZSS(this.nVertices*3*4);
            }
            //Normals
            this.normals.read(input, p3dType);
            //UV5
            this.nSTCoords = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                this.STCoords = input.readLZO(this.nSTCoords*2*4);
            }
            else
            {
                this.STCoords = input.readLZSS(this.nSTCoords*2*4);
            }
            this.nAnimInfos = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                this.animInfo = input.readLZO(this.nAnimInfos*3*4);
            }
            else
            {
                this.animInfo = input.readLZSS(this.nAnimInfos*3*4);
            }
            this.nUnk = input.ReadUInt32();
            if (p3dType >= P3D_Format.ODOL47)
            {
                this.unkData = input.readLZO(this.nUnk*8*4);
                // Returns here so the LZSS read below runs only for formats older than ODOL47.
                return;
            }
            this.unkData = input.readLZSS(this.nUnk*8*4);
        }

        /// <summary>
        /// Mirrors read step by step so a read-then-write round trip keeps the layout. lodType is
        /// not written. p3dType reaches only the point properties and the UV sets; the
        /// CompressedData blocks, the normals and the named selections are written without it.
        /// </summary>
        public void write(ZENTAVIOBinaryWriter output, P3D_Format p3dType)
        {
            output.Write(this.nProxies);
            for (int i = 0; i < this.nProxies; i++)
            {
                this.proxies[i].write(output);
            }
            output.Write(this.nPresentBones);
            for (int i = 0; i < this.nPresentBones; i++)
            {
                output.Write(this.presentBones[i]);
            }
            //Bone Links
            output.Write(this.nBoneLinks);
            for (int i = 0; i < this.nBoneLinks; i++)
            {
                // Length is an int and BinaryWriter writes it as four bytes, matching the
                // ReadUInt32 in read.
                output.Write(this.boneLinks[i].Length);
                for (int j = 0; j < this.boneLinks[i].Length; j++)
                {
                    output.Write(this.boneLinks[i][j]);
                }
            }
            //Point Properties
            this.pointProperties.write(output, p3dType);
            //Padding 1
            output.Write(this.unk1);
            //Textures
            output.Write(this.nTextures);
            for (int i = 0; i < this.nTextures; i++)
            {
                output.writeAsciiz(this.textures[i]);
            }
            //Materials
            output.Write(this.nMaterials);
            for (int i = 0; i < this.nMaterials; i++)
            {
                this.materials[i].write(output);
            }
            //Edges1
            output.Write(this.nEdges1);
            this.edges1.write(output);
            //Edges2
            output.Write(this.nEdges2);
            this.edges2.write(output);
            //Polygon
            this.polygons.write(output);
            //Sections
            output.Write(this.nSections);
            for (int i = 0; i < this.nSections; i++)
            {
                this.sections[i].write(output);
            }
            //NamedSelections
            output.Write(this.nNamedSelections);
            for (int i = 0; i < this.nNamedSelections; i++)
            {
                this.namedSelections[i].write(output);
            }
            //NamedProperties
            output.Write(this.nNamedProperties);
            for (int i = 0; i < this.nNamedProperties; i++)
            {
                output.writeAsciiz(this.namedProperties[i, 0]);
                output.writeAsciiz(this.namedProperties[i, 1]);
            }
            //Keyframes
            output.Write(this.nFrames);
            for (int i = 0; i < this.nFrames; i++)
            {
                this.frames[i].write(output);
            }
            //Padding2
            output.Write(this.unk2);
            //Rest Data Size
            output.Write(this.sizeOfRestData);
            //UV Sets
            this.uvSets[0].write(output, p3dType);
            // Written after the first UV set and before the rest, in the same order read expects.
            output.Write(this.nUVSets);
            for (int i = 1; i < this.nUVSets; i++)
            {
                this.uvSets[i].write(output, p3dType);
            }
            //Vertices
            output.Write(this.nVertices);
            this.vertices.write(output);
            //Normals
            this.normals.write(output);
            //UV5
            output.Write(this.nSTCoords);
            this.STCoords.write(output);
            //Unk
            output.Write(this.nAnimInfos);
            this.animInfo.write(output);
            //Unk2
            output.Write(this.nUnk);
            this.unkData.write(output);
        }



        /// <summary>
        /// Builds an editable MLOD_LOD from the loaded data. Points come from the vertex bytes with
        /// flags cleared. Faces are generated per section, taking texture and material names from
        /// the section's indices. Tags are then appended in a fixed order: one per UV set, then
        /// properties, named selections and animation frames.
        /// </summary>
        public MLOD_LOD asP3DM(ODOL_Skeleton skeleton)
        {
            MLOD_LOD p3dmLOD = new MLOD_LOD();
            p3dmLOD.lodType = this.lodType;
            p3dmLOD.nPoints = nVertices;
            byte[] pointArray = this.vertices.uncompressedData;
            // Points are read one after another from the decompressed vertex bytes, one per
            // vertex, and the reader is closed after the loop.
            ZENTAVIOBinaryReader reader = new ZENTAVIOBinaryReader(new MemoryStream(pointArray));
            //Read Points
            p3dmLOD.points = new MLOD_Point[nVertices];
            for (int j = 0; j < this.nVertices; j++)
            {
                //Read Vectors
                p3dmLOD.points[j].position.read(reader);
                p3dmLOD.points[j].pointFlags = 0;
            }
            reader.Close();
            //Read Normals
            p3dmLOD.nNormals = 0;
            // Read Faces
            List<MLOD_Face> faces = new List<MLOD_Face>();
            for (int j = 0; j < this.nSections; j++)
            {
                string texture;
                string material;
                if (this.sections[j].textureIndex == -1)
                {
                    texture = "";
                }
                else
                {
                    texture = this.textures[this.sections[j].textureIndex];
                }
                if (this.sections[j].materialIndex == -1)
                {
                    material = "";
                }
                else
                {
                    material = this.materials[this.sections[j].materialIndex].materialName;
                }
                // Per-face u and v always come from the first UV set; the other sets appear only
                // as UVSet tags below.
                float[,] uvData = uvSets[0].UVData;
                // The section decides which polygons it owns, so faces come out grouped by
                // section.
                uint[] faceIndexes = this.sections[j].getFaceIndexes(polygons);
                for (int k = 0; k < faceIndexes.Length; k++)
                {
                    MLOD_Face face = new MLOD_Face();
                    uint polyIndex = faceIndexes[k];
                    face.nVertices = (uint) polygons.vertices[polyIndex].Length;
                    // The array always has four slots; a triangle leaves the fourth at its
                    // default.
                    face.vertices = new MLOD_Vertex[4];
                    //Read Vertices
                    for (int i = 0; i < face.nVertices; i++)
                    {
                        // Vertex order is reversed: polygon [a,b,c] becomes face vertices c, b, a.
                        uint index = this.polygons.vertices[polyIndex][face.nVertices - 1 - i];
                        // No normals are carried over (nNormals is 0), so every face vertex points
                        // at normal 0.
                        face.vertices[i].normalIndex = 0;
                        face.vertices[i].pointIndex = index;
                        face.vertices[i].u = uvData[index, 0];
                        face.vertices[i].v = uvData[index, 1];
                    }
                    face.faceFlags = 0;
                    face.texture = texture;
                    face.material = material;
                    faces.Add(face);
                }
            }
            p3dmLOD.nFaces = (uint) faces.Count;
            p3dmLOD.faces = faces.ToArray();

            p3dmLOD.taggs = new List<IMLOD_Tagg>();
            //UV Sets
            for (int i = 0; i < this.nUVSets; i++)
            {
                MLOD_UVSet_Tagg uvTagg = new MLOD_UVSet_Tagg();
                uvTagg.TaggName = "#UVSet#";
                uvTagg.uvSetNr = (uint) i;
                uvTagg.faceUVs = new float[p3dmLOD.nFaces][,];
                float[,] uvData = this.uvSets[i].UVData;
                // Starts at 4 and adds 8 per face vertex; for example, two triangles give 4 + 6*8
                // = 52.
                uint dataSize = 4;
                for (int j = 0; j < this.polygons.nPolygons; j++)
                {
                    int vertCount = this.polygons.vertices[j].Length;
                    uvTagg.faceUVs[j] = new float[vertCount, 2];
                    for (int k = 0; k < vertCount; k++)
                    {
                        // Uses the same reversed vertex order as the faces built above.
                        uvTagg.faceUVs[j][k, 0] = uvData[polygons.vertices[j][vertCount - 1 - k], 0];
                        uvTagg.faceUVs[j][k, 1] = uvData[polygons.vertices[j][vertCount - 1 - k], 1];
                        dataSize += 8;
                    }
                }
                uvTagg.DataSize = dataSize;
                p3dmLOD.taggs.Add(uvTagg);
            }
            //PropertyTaggs
            for (int i = 0; i < this.nNamedProperties; i++)
            {
                MLOD_Property_Tagg property = new MLOD_Property_Tagg();
                property.TaggName = "#Property#";
                property.DataSize = 128;
                property.name = this.namedProperties[i, 0];
                property.value = this.namedProperties[i, 1];
                p3dmLOD.taggs.Add(property);
            }
            //NamedSelection
            for (int i = 0; i < this.nNamedSelections; i++)
            {
                MLOD_NamedSelection_Tagg namedSelection = new MLOD_NamedSelection_Tagg();
                namedSelection.TaggName = this.namedSelections[i].name;
                // One byte per point plus one per face; for example, 8 points and 12 faces give
                // 20.
                namedSelection.DataSize = p3dmLOD.nPoints + p3dmLOD.nFaces;
                namedSelection.points = new byte[p3dmLOD.nPoints];
                namedSelection.faces = new byte[p3dmLOD.nFaces];
                byte[] selectedPoints = namedSelections[i].selectedVertices.uncompressedData;
                byte[] selectedFaces = namedSelections[i].selectedFaces.uncompressedData;
                // Each pair of bytes is a ushort index, and the matching point gets the flag 1. On
                // a little-endian machine, bytes 03 00 mark point 3.
                for (int j = 0; j < selectedPoints.Length/2; j++)
                {
                    //Convert byte[] to short
                    namedSelection.points[BitConverter.ToUInt16(selectedPoints, j*2)] = 1;
                }
                for (int j = 0; j <selectedFaces.Length/2; j++)
                {
                    //Convert byte[] to short
                    namedSelection.faces[BitConverter.ToUInt16(selectedFaces, j*2)] = 1;
                }
                p3dmLOD.taggs.Add(namedSelection);
            }
            //Keyframes
            for (int i = 0; i < this.nFrames; i++)
            {
                MLOD_Animation_Tagg animationTagg = new MLOD_Animation_Tagg();
                animationTagg.TaggName = "#Animation#";
                // Twelve bytes per frame point plus 4 for the frame time; for example, 5 points
                // give 64.
                animationTagg.DataSize = this.frames[i].nFramePoints*12+4;
                animationTagg.frameTime = this.frames[i].frameTime;
                animationTagg.framePoints = new XYZVector[this.frames[i].nFramePoints];
                Array.Copy(this.frames[i].framePoints, animationTagg.framePoints, this.frames[i].nFramePoints);
                p3dmLOD.taggs.Add(animationTagg);
            }
            return p3dmLOD;
        }



        /// <summary>
        /// Builds a WPF GeometryModel3D with one position, normal and texture coordinate per
        /// vertex, taken in vertex order. The normals and first UV set must therefore hold at least
        /// VertexCount entries. The model gets a flat grey diffuse material.
        /// </summary>
        public GeometryModel3D asModel3D()
        {
            GeometryModel3D model = new GeometryModel3D();
            MeshGeometry3D mesh = new MeshGeometry3D();
            Point3DCollection vertices = new Point3DCollection((int)this.VertexCount);

            for(int i=0; i < this.VertexCount; i++)
            {
                // Vertex i sits at byte i*12; for example, i = 2 reads offsets 24, 28 and 32.
                float x = BitConverter.ToSingle(this.vertices.uncompressedData, i*12);
                float y = BitConverter.ToSingle(this.vertices.uncompressedData, i*12+4);
                float z = BitConverter.ToSingle(this.vertices.uncompressedData, i*12+8);
                vertices.Add(new Point3D(x,y,z));
            }

            Int32Collection indices = new Int32Collection();
            for (int i = 0; i < this.PolygonCount; i++)
            {
                ushort[] poly = this.polygons.vertices[i];
                // Three-vertex polygons are kept as they are. Any other length is treated as a
                // quad and split into (0,1,3) and (1,2,3); for example, [10,11,12,13] gives
                // 10,11,13 and 11,12,13. Unlike asP3DM, the order is not reversed.
                if (poly.Length == 3)
                {
                    indices.Add(poly[0]);
                    indices.Add(poly[1]);
                    indices.Add(poly[2]);
                }
                else
                {
                    indices.Add(poly[0]);
                    indices.Add(poly[1]);
                    indices.Add(poly[3]);
                    indices.Add(poly[1]);
                    indices.Add(poly[2]);
                    indices.Add(poly[3]);
                }
            }

            Vector3DCollection normals = new Vector3DCollection((int) this.VertexCount);

            for (int i = 0; i < this.VertexCount; i++)
            {
                // The normals use the same 12-byte-per-vertex layout as the positions.
                float x = BitConverter.ToSingle(this.normals.normals.uncompressedData, i*12);
                float y = BitConverter.ToSingle(this.normals.normals.uncompressedData, i*12+4);
                float z = BitConverter.ToSingle(this.normals.normals.uncompressedData, i*12+8);
                normals.Add(new Vector3D(x, y, z));
            }

            PointCollection UVs = new PointCollection((int) this.VertexCount);
            float[,] uvData = uvSets[0].UVData;
            for (int i = 0; i < this.VertexCount; i++)
            {
                UVs.Add(new System.Windows.Point(uvData[i, 0], uvData[i, 1]));
            }

            mesh.Positions = vertices;
            mesh.TriangleIndices = indices;
            mesh.Normals = normals;
            mesh.TextureCoordinates = UVs;


            DiffuseMaterial material = new DiffuseMaterial();
            material.AmbientColor = System.Windows.Media.Color.FromRgb(128, 128, 128);
            material.Brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(128, 128, 128));

            model.Geometry = mesh;
            model.Material = material;

            return model;

        }

        //Sorting
        public int CompareTo(ODOL_LOD other)
        {
            // Orders by lodType.resolution in ascending order.
            return this.lodType.resolution.CompareTo(other.lodType.resolution);
        }
        /// <summary>
        /// Scales the LOD in with a Coefficient Transformation
        /// </summary>
        /// <param name="f">Coefficient to scale model. </param>
        public void scale(double f)
        {
            // Decodes the vertex floats into Point3D values, scales them uniformly in place with
            // ScaleTransform3D and writes them back as floats. For example, f = 2 turns (1, 0.5,
            // -3) into (2, 1, -6). The results are cast back from double to float.
            ScaleTransform3D st = new ScaleTransform3D(f, f, f);
            Point3D[] vertices = new Point3D[VertexCount];
            for(int i=0; i<VertexCount; i++)
            {
                vertices[i].X = BitConverter.ToSingle(this.vertices.uncompressedData, i*12);
                vertices[i].Y = BitConverter.ToSingle(this.vertices.uncompressedData, i * 12+4);
                vertices[i].Z = BitConverter.ToSingle(this.vertices.uncompressedData, i*12+8);
            }
            st.Transform(vertices);
            for (int i = 0; i < VertexCount; i++)
            {
                byte[] x = BitConverter.GetBytes((float)vertices[i].X);
                byte[] y = BitConverter.GetBytes((float)vertices[i].Y);
                byte[] z = BitConverter.GetBytes((float)vertices[i].Z);
                Buffer.BlockCopy(x, 0, this.vertices.uncompressedData, i * 12, 4);
                Buffer.BlockCopy(y, 0, this.vertices.uncompressedData, i * 12+4, 4);
                Buffer.BlockCopy(z, 0, this.vertices.uncompressedData, i * 12+8, 4);
            }
            // Compresses the vertex block again from the edited uncompressed bytes.
            this.vertices.compress();
        }

        /// <summary>
        /// Returns the height of the model LOD
        /// </summary>
        /// <returns>The Height of the model</returns>
        public float getHeight()
        {
            // Height is max minus min of the Y values at offset i*12+4; for example, Y values 1, 4
            // and -2 give 6. With fewer than two vertices the result is 0.
            if (VertexCount > 1)
            {
                float max = System.Single.MinValue;
                float min = System.Single.MaxValue;
                for (int i = 0; i < VertexCount; i++)
                {
                    float v = System.BitConverter.ToSingle(vertices.uncompressedData, i*12+4);
                    if(v>max)
                    {
                        max = v;
                    }
                    if(v<min)
                    {
                        min=v;
                    }
                }
                return max-min;
            }
            return 0;
        }

        /// <summary>
        /// Removes all Materials and clears the material in all sections
        /// </summary>
        public void removeMaterials()
        {
            // Every section's index is set to -1 so that nothing indexes the now-null array;
            // asP3DM then gives those faces an empty material name.
            nMaterials = 0;
            materials = null;
            for (int i = 0; i < nSections; i++)
            {
                sections[i].materialIndex = -1;
            }
        }
    }
}
