/*
 * One texture stage: a filter type, a texture path and a stage ID. read, write and Size follow the
 * same layout.
 */
using System;

namespace ZENTAVIO
{
    public struct StageTexture
    {
        public TextureFilterType textureFilter;
        public string texture;
        public UInt32 stageID;
        public UInt32 Size
        {
            get
            {
                // The layout is a 4-byte filter, the path's characters plus a zero terminator, and
                // a 4-byte ID. For example, "abc" gives 4 + 1 + 3 + 4 = 12.
                return (uint)(4 + //textureFilter
                    1 + //string null terminator
                    texture.Length + //texture
                    4); // stageID
            }
        }

        public void read(ZENTAVIOBinaryReader input)
        {
            textureFilter = (TextureFilterType)input.ReadUInt32();
            texture = input.readAsciiz();
            stageID = input.ReadUInt32();
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            // Written as a 4-byte int, matching the ReadUInt32 in read.
            output.Write((int)textureFilter);
            output.writeAsciiz(texture);
            output.Write(stageID);
        }
    }
}
