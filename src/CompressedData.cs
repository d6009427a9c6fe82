using System.IO;
using BISC.Decompressors;

namespace ZENTAVIO
{
    /// <summary>
    /// An LZO or LZSS block as it stands in a file, with its unpacked bytes. A block of under
    /// 1024 unpacked bytes is stored raw.
    /// </summary>
    public class CompressedData
    {
        public byte[] uncompressedData;
        private byte[] data;
        private bool isLZO;

        /// <summary>
        /// Gets the bytes the block takes in the file.
        /// </summary>
        public uint Size
        {
            get { return (uint)this.data.Length; }
        }

        internal CompressedData(ZENTAVIOBinaryReader input, uint expectedSize, bool isLZO)
        {
            this.isLZO = isLZO;
            long start = input.Position;
            if (expectedSize < 1024)
            {
                this.uncompressedData = new byte[expectedSize];
                input.BaseStream.ReadExactly(this.uncompressedData);
            }
            else if (isLZO)
            {
                this.uncompressedData = LZO.decompress(input.BaseStream, expectedSize);
            }
            else
            {
                this.uncompressedData = LZSS.decompress(input.BaseStream, expectedSize);
            }
            int size = (int)(input.Position - start);
            input.Position = start;
            this.data = input.ReadBytes(size);
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(this.data);
        }

        /// <summary>
        /// Encodes uncompressedData again, with the method the block was read with.
        /// </summary>
        public void compress()
        {
            if (this.uncompressedData.Length < 1024)
            {
                this.data = (byte[])this.uncompressedData.Clone();
            }
            else
            {
                this.data = this.isLZO ? LZO.compress(this.uncompressedData) : LZSS.compress(this.uncompressedData);
            }
        }
    }
}
