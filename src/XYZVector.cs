/*
 * Holds a three-float vector that takes up 12 bytes, in x, y, z order, and read and write use that
 * same order so the bytes round-trip unchanged.
 */
namespace ZENTAVIO
{
    /// <summary>
    /// Three floats in x, y, z order.
    /// </summary>
    public struct XYZVector
    {
        public float x;
        public float y;
        public float z;

        public void read(ZENTAVIOBinaryReader input)
        {
            x = input.ReadSingle();
            y = input.ReadSingle();
            z = input.ReadSingle();
        }
        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(x);
            output.Write(y);
            output.Write(z);
        }
    }
}
