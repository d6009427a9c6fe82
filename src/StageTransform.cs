/*
 * A stage's UV transform: a source uint followed by four vectors, read and written in the same
 * order (uvSource, aside, up, dir, pos). The two methods must stay in step for files to
 * round-trip.
 */
using System;

namespace ZENTAVIO
{
    public struct StageTransform
    {
        public UInt32 uvSource;
        public XYZVector aside;
        public XYZVector up;
        public XYZVector dir;
        public XYZVector pos;
        
        public void read(ZENTAVIOBinaryReader input)
        {
            uvSource = input.ReadUInt32();
            aside.read(input);
            up.read(input);
            dir.read(input);
            pos.read(input);
        }
        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(uvSource);
            aside.write(output);
            up.write(output);
            dir.write(output);
            pos.write(output);
        }
    }
}
