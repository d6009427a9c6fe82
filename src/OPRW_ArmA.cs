/*
 * Parses an OPRW terrain file of versions 17, 18, 20 or 24. The constructor reads the header and
 * then walks every section in file order, storing each section's start offset in a p* field. It
 * steps over the section bodies without keeping them. The getters later seek the shared memStream
 * and input reader to those offsets and decode one section each, so they depend on the
 * constructor's offsets and may be called in any order. Version 24 switches both skip readers to
 * LZO, and unpack makes the same choice when it decodes.
 */
using System.Windows.Media.Media3D;
using System;
using System.IO;
using System.Windows;
using BISC.Decompressors;

namespace ZENTAVIO
{
    public class OPRW_ArmA : OPRW
    {
	    //Arma Stuff
        protected uint pUnknownGrid1;
	    protected uint pUnknownGrid2;
	    protected uint pPackedRandom;
	    protected uint pPackedBytes1;
	    protected uint pClassedModels;
	    protected uint pUnknownGrid3;
	    protected uint sizeObjects;
	    protected uint pUnknownGrid4;
	    protected uint sizeMapInfo;
	    protected uint pPackedBytes2;
	    protected uint pPackedBytes3;
        protected uint maxObjectId;
	    protected uint sizeRoadNets;
	    protected uint pRoadNets;
	    protected uint pMapInfos;
        
        public OPRW_ArmA(string file)
        {
            init(file);
            // The file must start with the four characters OPRW, or construction stops with an
            // exception.
            if (new string(input.ReadChars(4)) != "OPRW")
            {
                throw new Exception("OPRW signature expected.");
            }
            UInt32 version = input.ReadUInt32();
            // Only version 24 changes the readers. The other versions keep whatever readLZ and
            // readLZ2 the base sets, and unpack then uses LZSS.
            switch (version)
            {
                case 17: format = WRP_Format.OPRW17; break;
                case 18: format = WRP_Format.OPRW18; break;
                case 20: format = WRP_Format.OPRW20; break;
                case 24: format = WRP_Format.OPRW24; readLZ = readLZO; readLZ2 = readLZO; break;
                default: throw new Exception("unknown OPRW version");
            }
            texX = input.ReadUInt32();
            texY = input.ReadUInt32();
            gridX = input.ReadUInt32();
            gridY = input.ReadUInt32();
            gridSize = input.ReadSingle();
            uint skipped;

            /**************** Arma II ****************/
            pUnknownGrid1 = (uint)memStream.Position;
            // Each optional grid starts with a one-byte flag, hence skipped starts at 1. When the
            // flag is set, the grid body that skipGridCompressed steps over is added, and the sum
            // is used as the section's byte length to place the next offset.
            skipped = 1u;
            if (input.ReadBoolean())
            {
                skipped += skipGridCompressed();
            }

            /**************** Arma II ****************/
            pUnknownGrid2 = pUnknownGrid1 + skipped;

            skipped = 1u;
            if (input.ReadBoolean())
            {
                skipped += skipGridCompressed();
            }
            /********** Peak Array ****************/
            pPeaks = pUnknownGrid2 + skipped;
            // Peaks are a uint count and then three floats (12 bytes) each, the same layout
            // getPeaks reads. For example, 10 peaks put pMaterialIndices at pPeaks + 124.
            uint peaksCount = input.ReadUInt32();
            /**************** Arma II ****************/
            pMaterialIndices = pPeaks + peaksCount * 12 + 4;
            // Only the count was read, so the stream is moved past the peak bodies by hand.
            memStream.Position = pMaterialIndices;			
            skipped = 1u;
            if (input.ReadBoolean())
            {
                skipped += skipGridCompressed();
            }
            /**************** Arma II ****************/
            pPackedRandom = pMaterialIndices + skipped;

            /**************** Arma II ****************/
            memStream.Position = pPackedRandom;
            // The first packed block holds gridX*gridY bytes in version 24 but texX*texY*2 bytes
            // before. readLZ2's result is treated as the packed length, to chain the offsets.
            if (format == WRP_Format.OPRW24){
                pPackedBytes1 = pPackedRandom + readLZ2(gridX * gridY); 
            } else {
                pPackedBytes1 = pPackedRandom + readLZ2(texX * texY * 2u); 
            }
            
            // Elevation is one 4-byte float per grid cell. getElevation unpacks the same
            // gridX*gridY*4 bytes.
            pElevation = pPackedBytes1 + readLZ2(gridX * gridY);
            pMaterials = pElevation + readLZ2(gridX * gridY * 4u);
            uint count = input.ReadUInt32();
            // Each material name is a zero-terminated string followed by one extra byte.
            // getMaterials skips the same byte.
            for (long i = 0; i < count; ++i)
            {
                while (input.ReadChar() != '\0') ;
                memStream.Position += sizeof(byte);
            }
            pModels = (uint)memStream.Position;
            /**************** Arma II ****************/
            count = input.ReadUInt32();
            // Model paths are a count and then zero-terminated strings, which getModels later
            // reads from pModels.
            for (long i = 0; i < count; ++i)
            {
                while (input.ReadChar() != '\0') ;
            }
            pClassedModels = (uint)memStream.Position;
            count = input.ReadUInt32();
            // Each classed-model record is two zero-terminated strings followed by four floats (16
            // bytes).
            for (long i = 0; i < count; ++i)
            {
                while (input.ReadChar() != '\0') ;
                while (input.ReadChar() != '\0') ;
                memStream.Position += sizeof(float) * 4;
            }
            /**************** Arma II ****************/
            pUnknownGrid3 = (uint)memStream.Position;
            skipped = 1u;
            if (input.ReadBoolean())
            {
                skipped += skipGridCompressed();
            }
            // Grid 3's flag and body were just consumed, so the next uint is the object-table
            // size.
            sizeObjects = input.ReadUInt32();
            /**************** Arma II ****************/
            pUnknownGrid4 = pUnknownGrid3 + skipped + 4;
            skipped = 1u;
            if (input.ReadBoolean())
            {
                skipped += skipGridCompressed();
            }
            // The position is set from the computed offset rather than trusted from the reads.
            memStream.Position = pUnknownGrid4 + skipped;
            sizeMapInfo = input.ReadUInt32();
            pPackedBytes2 = (uint)memStream.Position;
            pPackedBytes3 = pPackedBytes2 + readLZ2(texX * texY); // items -> m_txtIds
            readLZ2(gridX * gridY); // m_random -> packedRandom
            /**************** /Arma II ***************/
            maxObjectId = input.ReadUInt32();
            sizeRoadNets = input.ReadUInt32();
            pRoadNets = (uint)memStream.Position;
            pObjects = pRoadNets + sizeRoadNets;
            pMapInfos = pObjects + sizeObjects;
            pFileEnd = pMapInfos + sizeMapInfo;
        }

        override public WRP_Elevation getElevation()
        {
            memStream.Position = pElevation;
            WRP_Elevation elevation = new WRP_Elevation();
            byte[] bytes = unpack(gridX * gridY * 4u);
            System.IO.StreamWriter dump = new System.IO.StreamWriter("ElevationBytes.txt");
            for (int i = 0; i < gridX * gridY * 4u; i++) {
                dump.Write(bytes[i] + ",");
            }
            dump.Close();
            BinaryReader reader = new BinaryReader(new MemoryStream(bytes));
            // Rows come first (gridY), then columns (gridX).
            elevation.floatArray = new float[gridY, gridX];
            for (long i = 0; i < gridX * gridY; ++i)
            {
                // Row-major order: with gridX 256, i = 513 lands in row 2, column 1.
                elevation.floatArray[i / gridX, i % gridX] = reader.ReadSingle();
            }
            return elevation;
        }

        /// <summary>
        /// Unpacks a block the way readLZ and readLZ2 step over it: LZO in version 24, LZSS before.
        /// </summary>
        private byte[] unpack(uint expected)
        {
            byte[] data;
            if (format == WRP_Format.OPRW24)
            {
                readLZO(expected, out data);
            }
            else
            {
                readLZSS(expected, out data);
            }
            return data;
        }

        override public string[] getModels()
        {
            memStream.Position = pModels;
            // The count is read again at pModels, so the array matches what the constructor
            // skipped.
            string[] models = new string[input.ReadUInt32()];
            for (int i = 0; i < models.Length; i++)
            {
                models[i] = readAsciiz();
            }
            return models;
        }

        override public float[,] getPeaks()
        {
            memStream.Position = pPeaks;
            // One row per peak, holding three floats each.
            float[,] peaks = new float[input.ReadUInt32(), 3];
            for (int i = 0; i < peaks.GetLength(0); i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    peaks[i, j] = input.ReadSingle();
                }
            }
            return peaks;
        }

        /// <summary>
        /// Decodes the grid at pMaterialIndices (see skipGridCompressed), or gives null when its
        /// flag is clear.
        /// </summary>
        override public ushort[,] getMaterialIndices()
        {
            memStream.Position = pMaterialIndices;
            if (!input.ReadBoolean())
            {
                return null;
            }
            // The grid header gives columns and then rows, and each cell takes 2 bytes. For
            // example, 4 columns and 2 rows unpack 16 bytes.
            uint columns = input.ReadUInt32();
            uint rows = input.ReadUInt32();
            byte[] data = unpack(columns * rows * 2);
            ushort[,] indices = new ushort[rows, columns];
            // Copies raw bytes in machine byte order, filling the array row by row.
            Buffer.BlockCopy(data, 0, indices, 0, data.Length);
            return indices;
        }

        override public string[] getMaterials()
        {
            memStream.Position = pMaterials;
            string[] materials = new string[input.ReadUInt32()];
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = readAsciiz();
                // Skips the extra byte that follows each name, as the constructor did.
                memStream.Position += sizeof(byte);
            }
            return materials;
        }

        /// <summary>
        /// Reads the sizeObjects bytes at pObjects: records of 56 bytes, each uint ID; uint model
        /// index into getModels; float[12] matrix, three rotation rows then the position.
        /// </summary>
        override public WRP_Object[] getObjects()
        {
            string[] models = getModels();
            memStream.Position = pObjects;
            // Integer division drops any trailing partial record. For example, sizeObjects of 5600
            // gives 100 objects.
            WRP_Object[] objects = new WRP_Object[sizeObjects / 56];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].ID = input.ReadUInt32();
                // The stored index is used directly as a position in the model-path list.
                objects[i].modelPath = models[input.ReadUInt32()];
                objects[i].matrix = new float[12];
                for (int j = 0; j < 12; j++)
                {
                    objects[i].matrix[j] = input.ReadSingle();
                }
            }
            return objects;
        }
    }
}
