using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZENTAVIO
{
    /// <summary>
    /// The twin of ZENTAVIOBinaryWriter: strings and compressed blocks as the file formats store
    /// them.
    /// </summary>
    public class ZENTAVIOBinaryReader : BinaryReader
    {
        public long Position
        {
            get { return BaseStream.Position; }
            set { BaseStream.Position = value; }
        }
        public ZENTAVIOBinaryReader(Stream srcStream) : base(srcStream) { }

        public string readAsciiz()
        {
            return readAsciiz(BaseStream);
        }

        /// <summary>
        /// Reads a zero-terminated string straight from the stream.
        /// </summary>
        public static string readAsciiz(Stream input)
        {
            List<byte> text = new List<byte>();
            int b;
            while ((b = input.ReadByte()) != 0)
            {
                if (b < 0) throw new EndOfStreamException();
                text.Add((byte)b);
            }
            return Encoding.UTF8.GetString(text.ToArray());
        }

        /// <summary>
        /// Reads a fixed field of len bytes and drops its zero padding.
        /// </summary>
        public string readAscii(int len)
        {
            string text = Encoding.UTF8.GetString(ReadBytes(len));
            int end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }

        /// <param name="expectedSize">The unpacked length of the block.</param>
        public CompressedData readLZO(uint expectedSize)
        {
            return new CompressedData(this, expectedSize, true);
        }

        /// <param name="expectedSize">The unpacked length of the block.</param>
        public CompressedData readLZSS(uint expectedSize)
        {
            return new CompressedData(this, expectedSize, false);
        }
    }
}
