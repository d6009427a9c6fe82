namespace ZENTAVIO
{
    /// <summary>
    /// The base of the files that are read through a ZENTAVIOBinaryReader (P3D, PBO).
    /// </summary>
    public abstract class ZENTAVIOBinaryFile
    {
    }
}
