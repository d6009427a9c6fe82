/*
 * Plain data holders with no behaviour of their own. They cover a character code with its source
 * rectangle and spacing, placed objects with a transform matrix and model path, elevation grids,
 * texture mipmaps and named byte tags, and the LOD resolution that ODOL_LOD sorts by.
 */
namespace ZENTAVIO
{
    public struct FXY_Entry
    {
        public ushort charCode;
        public ushort fileNumber;
        public ushort x;
        public ushort y;
        public ushort w;
        public ushort h;
        public ushort spacing;
    }

    public struct WRP_Object
    {
        public uint ID;
        /// <summary>
        /// A flat float array here, while Object_WVR keeps its matrix as a jagged array of rows.
        /// </summary>
        public float[] matrix;
        public string modelPath;
    }

    public struct WRP_Elevation
    {
        /// <summary>
        /// The same grid can be held as floats or as ushorts; the two arrays are independent
        /// fields.
        /// </summary>
        public float[,] floatArray;
        public ushort[,] ushortArray;
    }

    public struct Object_WVR
    {
        public float[][] matrix;
        public uint ID;
        public string P3DPath;
    }

    public struct PAA_Mipmap
    {
        public bool isLZOCompressed;
        public bool hasMagicNumber;
        public ushort width;
        public ushort height;
        public uint dataSize;
        /// <summary>
        /// Holds dataSize bytes of picture data for a width by height level.
        /// </summary>
        public CompressedData picData;
    }

    public struct PAA_Tagg
    {
        public string name;
        public byte[] data;
    }

    /// <summary>
    /// Which level of detail a LOD is, told by its resolution.
    /// </summary>
    public struct LodType
    {
        /// <summary>
        /// ODOL_LOD.CompareTo compares LODs by this value alone, so sorting puts the lowest
        /// resolution first.
        /// </summary>
        public float resolution;
    }

    /// <summary>
    /// A colour of a terrain's colour ramp (WRP_TerrainConfig); nothing reads its parts yet.
    /// </summary>
    public struct ColorRGB
    {
    }
}
