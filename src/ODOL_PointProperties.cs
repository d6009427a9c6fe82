namespace ZENTAVIO
{
    /// <summary>
    /// One uint of flags per point: uint count; bool defaultFill; then a 4-byte default value, or
    /// a compressed block of count uints (LZO from ODOL47 on, LZSS before).
    /// </summary>
    public struct ODOL_PointProperties
    {
        private uint nPoints;
        private bool defaultFill;
        private byte[] defaultValue;
        private CompressedData pointFlags;

        public uint Size
        {
            get
            {
                // 5 is the count (4) and defaultFill (1).
                return 5 + (this.defaultFill ? (uint)this.defaultValue.Length : this.pointFlags.Size);
            }
        }

        public void read(ZENTAVIOBinaryReader input, P3D_Format type)
        {
            this.nPoints = input.ReadUInt32();
            this.defaultFill = input.ReadBoolean();
            if (this.defaultFill)
            {
                this.defaultValue = input.ReadBytes(4);
            }
            else if (type >= P3D_Format.ODOL47)
            {
                this.pointFlags = input.readLZO(this.nPoints * 4);
            }
            else
            {
                this.pointFlags = input.readLZSS(this.nPoints * 4);
            }
        }

        /// <summary>
        /// Writes the block in the form it was read, so type changes nothing.
        /// </summary>
        public void write(ZENTAVIOBinaryWriter output, P3D_Format type)
        {
            output.Write(this.nPoints);
            output.Write(this.defaultFill);
            if (this.defaultFill)
            {
                output.Write(this.defaultValue);
            }
            else
            {
                this.pointFlags.write(output);
            }
        }
    }
}
