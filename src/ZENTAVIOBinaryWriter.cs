/*
 * A BinaryWriter that exposes and sets the underlying stream position and adds two string helpers:
 * fixed-length char fields and null-terminated strings.
 */
using System.IO;

namespace ZENTAVIO
{
    public class ZENTAVIOBinaryWriter : BinaryWriter
    {
        public long Position
	{
		get { return BaseStream.Position; }
		set { BaseStream.Position = value; }
	}
	public ZENTAVIOBinaryWriter(Stream dstStream):base(dstStream){}

        /// <summary>
        /// Cuts text to len chars or pads it with '\0' up to len; for example, "abc" with len 5
        /// writes abc followed by two nulls. Characters go through the writer's encoding.
        /// </summary>
        public void writeAscii(string text, uint len)
        {
            if (text.Length > len) text = text.Substring(0, (int)len);
            this.Write(text.ToCharArray());
            uint rest = (uint)(len-text.Length);
            for (int i = 0; i < rest; i++)
            {
                this.Write('\0');
            }
        }

	/// <summary>
	/// Writes the characters and then a single '\0', which is the layout readAsciiz is paired with
	/// in ODOL_LOD.
	/// </summary>
	public void writeAsciiz(string text)
	{
	    this.Write(text.ToCharArray());
	    this.Write('\0');
	}
    
    }
}
