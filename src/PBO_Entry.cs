namespace ZENTAVIO
{
    /// <summary>
    /// One entry of a PBO's header: asciiz fileName, then packingMethod, originalSize, reserved,
    /// timeStamp and dataSize as uints.
    /// </summary>
    public struct PBO_Entry
    {
        public string fileName;
        public uint packingMethod;
        public uint originalSize;
        public uint reserved;
        public uint timeStamp;
        public uint dataSize;

        public void read(ZENTAVIOBinaryReader input)
        {
            fileName = input.readAsciiz();
            packingMethod = input.ReadUInt32();
            originalSize = input.ReadUInt32();
            reserved = input.ReadUInt32();
            timeStamp = input.ReadUInt32();
            dataSize = input.ReadUInt32();
        }
    }
}
