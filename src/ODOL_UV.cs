using System;

namespace ZENTAVIO
{
    /// <summary>
    /// One UV set: uint nUVs; then a compressed block of nUVs pairs of float u and float v (LZO
    /// from ODOL47 on, LZSS before).
    /// </summary>
    public struct ODOL_UV
    {
        private uint nUVs;
        private CompressedData uvs;

        /// <summary>
        /// Gets the pairs per vertex: [vertex, 0] is u and [vertex, 1] is v.
        /// </summary>
        public float[,] UVData
        {
            get
            {
                float[,] uvData = new float[this.nUVs, 2];
                Buffer.BlockCopy(this.uvs.uncompressedData, 0, uvData, 0, (int)this.nUVs * 8);
                return uvData;
            }
        }

        public uint Size
        {
            get { return 4 + this.uvs.Size; }
        }

        public void read(ZENTAVIOBinaryReader input, P3D_Format type)
        {
            this.nUVs = input.ReadUInt32();
            this.uvs = type >= P3D_Format.ODOL47 ? input.readLZO(this.nUVs * 8) : input.readLZSS(this.nUVs * 8);
        }

        /// <summary>
        /// Writes the block in the form it was read, so type changes nothing.
        /// </summary>
        public void write(ZENTAVIOBinaryWriter output, P3D_Format type)
        {
            output.Write(this.nUVs);
            this.uvs.write(output);
        }
    }
}
