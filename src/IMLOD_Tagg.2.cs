namespace ZENTAVIO
{
    public interface IMLOD_Tagg
    {
        uint DataSize { get; set; }

        string TaggName { get; set; }
    }
}
