using System;
using System.IO;

namespace ZENTAVIO
{
    /// <summary>
    /// The base of the files that are loaded whole into memory and read from section offsets
    /// (RTM, WRP).
    /// </summary>
    public abstract class ZENTAVIO_File
    {
        protected MemoryStream memStream;
        protected ZENTAVIOBinaryReader input;
        /// <summary>
        /// Where the file's last section ends.
        /// </summary>
        protected uint pFileEnd;

        /// <summary>
        /// Step over a compressed block of the given unpacked length and return the bytes it took.
        /// Both read LZSS blocks unless a format points them elsewhere.
        /// </summary>
        protected Func<uint, uint> readLZ;
        protected Func<uint, uint> readLZ2;

        protected ZENTAVIO_File()
        {
            readLZ = readLZSS;
            readLZ2 = readLZSS;
        }

        /// <summary>
        /// Loads the whole file into memStream, read through input.
        /// </summary>
        protected void init(string file)
        {
            memStream = new MemoryStream(File.ReadAllBytes(file));
            input = new ZENTAVIOBinaryReader(memStream);
        }

        protected string readAsciiz()
        {
            return input.readAsciiz();
        }

        /// <summary>
        /// Reads an LZO block of the given unpacked length.
        /// </summary>
        /// <returns>The bytes the block took in the file.</returns>
        protected uint readLZO(uint expected, out byte[] data)
        {
            CompressedData block = input.readLZO(expected);
            data = block.uncompressedData;
            return block.Size;
        }

        protected uint readLZO(uint expected)
        {
            return readLZO(expected, out _);
        }

        /// <summary>
        /// Reads an LZSS block of the given unpacked length.
        /// </summary>
        /// <returns>The bytes the block took in the file.</returns>
        protected uint readLZSS(uint expected, out byte[] data)
        {
            CompressedData block = input.readLZSS(expected);
            data = block.uncompressedData;
            return block.Size;
        }

        protected uint readLZSS(uint expected)
        {
            return readLZSS(expected, out _);
        }

        /// <summary>
        /// Steps over a grid: uint columns; uint rows; then a block (readLZ) of columns × rows
        /// ushort values, row by row.
        /// </summary>
        /// <returns>The bytes the grid took in the file.</returns>
        protected uint skipGridCompressed()
        {
            uint columns = input.ReadUInt32();
            uint rows = input.ReadUInt32();
            return 8 + readLZ(columns * rows * 2);
        }
    }
}
