namespace ZENTAVIO
{
    /// <summary>
    /// The polygons of a LOD: uint nPolygons; uint dataSize, the bytes of the polygon records;
    /// ushort 0; then per polygon a byte n (3 or 4) and n ushort vertex indices.
    /// </summary>
    public struct ODOL_Polygons
    {
        public uint nPolygons;
        private uint dataSize;
        public ushort[][] vertices;

        public uint Size
        {
            get
            {
                // 10 is nPolygons (4), dataSize (4) and the ushort (2).
                uint size = 10;
                for (int i = 0; i < this.nPolygons; i++)
                {
                    size += (uint)(1 + 2 * this.vertices[i].Length);
                }
                return size;
            }
        }

        public void read(ZENTAVIOBinaryReader input)
        {
            this.nPolygons = input.ReadUInt32();
            this.dataSize = input.ReadUInt32();
            input.ReadUInt16();
            this.vertices = new ushort[this.nPolygons][];
            for (int i = 0; i < this.nPolygons; i++)
            {
                this.vertices[i] = new ushort[input.ReadByte()];
                for (int j = 0; j < this.vertices[i].Length; j++)
                {
                    this.vertices[i][j] = input.ReadUInt16();
                }
            }
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(this.nPolygons);
            output.Write(this.dataSize);
            output.Write((ushort)0);
            for (int i = 0; i < this.nPolygons; i++)
            {
                output.Write((byte)this.vertices[i].Length);
                for (int j = 0; j < this.vertices[i].Length; j++)
                {
                    output.Write(this.vertices[i][j]);
                }
            }
        }
    }
}
