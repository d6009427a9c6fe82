/*
 * Reads and writes one animation keyframe in file order, with the point count coming before the
 * points. Size gives the number of bytes that write produces.
 */
namespace ZENTAVIO
{
    /// <summary>
    /// One animation frame: float frameTime; uint nFramePoints; then the points.
    /// </summary>
    public struct ODOL_Keyframe
    {
        public float frameTime;
        public uint nFramePoints;
        public XYZVector[] framePoints;

        public uint Size
        {
            // Eight bytes cover frameTime and the count, and each point adds three floats, or 12
            // bytes. Three points give 8 + 36 = 44.
            get { return 8 + 12 * this.nFramePoints; }
        }

        public void read(ZENTAVIOBinaryReader input)
        {
            this.frameTime = input.ReadSingle();
            this.nFramePoints = input.ReadUInt32();
            // The array is sized from the count just read, so a zero count gives an empty array
            // and the loop reads no points.
            this.framePoints = new XYZVector[this.nFramePoints];
            for (int i = 0; i < this.nFramePoints; i++)
            {
                this.framePoints[i].read(input);
            }
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(this.frameTime);
            output.Write(this.nFramePoints);
            // The loop runs to nFramePoints rather than to the array's length, so the array must
            // hold at least that many points before write is called.
            for (int i = 0; i < this.nFramePoints; i++)
            {
                this.framePoints[i].write(output);
            }
        }
    }
}
