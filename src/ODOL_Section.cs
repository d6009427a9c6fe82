using System.Collections.Generic;

namespace ZENTAVIO
{
    /// <summary>
    /// A run of polygons sharing a texture and a material: int faceLowerIndex and int
    /// faceUpperIndex, byte offsets into the polygon records; short textureIndex; int
    /// materialIndex; uint special. An index of -1 means none.
    /// </summary>
    public struct ODOL_Section
    {
        private int faceLowerIndex;
        private int faceUpperIndex;
        public short textureIndex;
        public int materialIndex;
        private uint special;

        public uint Size
        {
            get { return 18; }
        }

        public void read(ZENTAVIOBinaryReader input)
        {
            this.faceLowerIndex = input.ReadInt32();
            this.faceUpperIndex = input.ReadInt32();
            this.textureIndex = input.ReadInt16();
            this.materialIndex = input.ReadInt32();
            this.special = input.ReadUInt32();
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(this.faceLowerIndex);
            output.Write(this.faceUpperIndex);
            output.Write(this.textureIndex);
            output.Write(this.materialIndex);
            output.Write(this.special);
        }

        /// <summary>
        /// Gets the indices of the polygons whose records start between the section's byte
        /// offsets.
        /// </summary>
        public uint[] getFaceIndexes(ODOL_Polygons polygons)
        {
            List<uint> faces = new List<uint>();
            int offset = 0;
            for (uint i = 0; i < polygons.nPolygons && offset < this.faceUpperIndex; i++)
            {
                if (offset >= this.faceLowerIndex)
                {
                    faces.Add(i);
                }
                offset += 1 + 2 * polygons.vertices[i].Length;
            }
            return faces.ToArray();
        }
    }
}
