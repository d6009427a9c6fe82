namespace ZENTAVIO
{
    /// <summary>
    /// A named selection: asciiz name; uint count and a compressed block of ushort face indices;
    /// uint count and a compressed block of ushort vertex indices (LZO from ODOL47 on, LZSS
    /// before).
    /// </summary>
    public struct ODOL_NamedSelection
    {
        public string name;
        private uint nFaces;
        public CompressedData selectedFaces;
        private uint nVertices;
        public CompressedData selectedVertices;

        public uint Size
        {
            get
            {
                // The terminator (1) and the two counts (8).
                return (uint)(9 + this.name.Length) + this.selectedFaces.Size + this.selectedVertices.Size;
            }
        }

        public void read(ZENTAVIOBinaryReader input, P3D_Format type)
        {
            this.name = input.readAsciiz();
            this.nFaces = input.ReadUInt32();
            this.selectedFaces = type >= P3D_Format.ODOL47 ? input.readLZO(this.nFaces * 2) : input.readLZSS(this.nFaces * 2);
            this.nVertices = input.ReadUInt32();
            this.selectedVertices = type >= P3D_Format.ODOL47 ? input.readLZO(this.nVertices * 2) : input.readLZSS(this.nVertices * 2);
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.writeAsciiz(this.name);
            output.Write(this.nFaces);
            this.selectedFaces.write(output);
            output.Write(this.nVertices);
            this.selectedVertices.write(output);
        }
    }
}
