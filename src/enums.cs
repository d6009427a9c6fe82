/*
 * Named constants for config entry and value kinds, model format versions, texture pixel formats,
 * shader ids, texture filters, terrain file formats and animation kinds. Only P3D_Format and
 * PAAType give every member an explicit value, and PixelShaderId sets one. Every other member is
 * numbered by its position, so reordering or inserting members changes the stored numbers.
 */
namespace ZENTAVIO
{
    /// <summary>
    /// Numbered from 0 by position, EmbeddedClass through DeleteClass = 4.
    /// </summary>
    public enum ConfigEntryType
    {
        EmbeddedClass,
        Attribute,
        ArrayAttribute,
        ExternalClass,
        DeleteClass
    }

    /// <summary>
    /// Numbered from 0 by position, String through Variable = 4.
    /// </summary>
    public enum ConfigValueType
    {
        String,
        Float,
        Integer,
        Array,
        Variable
    }

    /// <summary>
    /// Enum of different OFP P3D Format Versions
    /// </summary>
    public enum P3D_Format
    {
        /// <summary>
        /// Values are explicit. ODOL_LOD compares them with &gt;= ODOL47 to choose LZO over LZSS,
        /// so their numeric order matters.
        /// </summary>
        MLOD_SP3X = 0,
        MLOD_P3DM = 1,
        ODOL7 = 7,
        ODOL31 = 31,
        ODOL40 = 40,
        ODOL43 = 43,
        ODOL47 = 47,
        ODOL48 = 48,
        ODOL49 = 49
    }
    /// <summary>
    /// Enum for different Texture Types
    /// </summary>
    public enum PAAType
    {
        /// <summary>
        ///  DXT1_COMPRESSED is a DXT1 Compressed Texture
        /// </summary>
        DXT1_COMPRESSED = 0xFF01,
        /// <summary>
        /// DXT2_COMPRESSED is a DXT2 Compressed Texture
        /// </summary>
        DXT2_COMPRESSED = 0xFF02,
        /// <summary>
        /// DXT3_COMPRESSED is a DXT3 Compressed Texture
        /// </summary>
        DXT3_COMPRESSED = 0xFF03,
        /// <summary>
        /// DXT4_COMPRESSED is a DXT4 Compressed Texture
        /// </summary>
        DXT4_COMPRESSED = 0xFF04,
        /// <summary>
        /// DXT5_COMPRESSED is a DXT5 Compressed Texture
        /// </summary>
        DXT5_COMPRESSED = 0xFF05,
        /// <summary>
        /// RGBA_4444 is a a Texture encoded in 4:4:4:4
        /// </summary>
        RGBA_4444 = 0x4444,
        /// <summary>
        /// RGBA_5551 is a a Texture encoded in 5:5:5:1
        /// </summary>
        RGBA_5551 = 0x5551,
        /// <summary>
        /// RGBA_8888 is a a Texture encoded in 8:8:8:8
        /// </summary>
        RGBA_8888 = 0x8888,
        /// <summary>
        /// ALPHA is a Alpha Texture
        /// </summary>
        ALPHA = 0x8080,  //Alpha Texture
        /// <summary>
        /// INDEXPALETTE is a Texture encoded with an indexed color palette
        /// </summary>
        INDEXPALETTE = 0x8081  //Indexed Color (Palette)
    }

    /// <summary>
    /// PixelShaderId is a Enum for all availbale Model Pixel Shaders in OFP
    /// </summary>
    public enum PixelShaderId
    {
        /// <summary>
        /// Numbered by position from Normal = 0, so NormalMapSpecularThroughSimple is 61. The
        /// explicit Shore = 63 leaves 62 without a member, and the members after it continue at 64,
        /// 65 and so on, ending at GrassAToC = 112. Inserting a member above Shore shifts every
        /// value before it.
        /// </summary>
        Normal,
        NormalDXTA,
        NormalMap,
        NormalMapThrough,
        NormalMapGrass,
        NormalMapDiffuse,
        Detail,
        Interpolation,
        Water,
        WaterSimple,
        White,
        WhiteAlpha,
        AlphaShadow,
        AlphaNoShadow,
        Dummy0,
        DetailMacroAS,
        NormalMapMacroAS,
        NormalMapDiffuseMacroAS,
        NormalMapSpecularMap,
        NormalMapDetailSpecularMap,
        NormalMapMacroASSpecularMap,
        NormalMapDetailMacroASSpecularMap,
        NormalMapSpecularDIMap,
        NormalMapDetailSpecularDIMap,
        NormalMapMacroASSpecularDIMap,
        NormalMapDetailMacroASSpecularDIMap,
        Terrain1,
        Terrain2,
        Terrain3,
        Terrain4,
        Terrain5,
        Terrain6,
        Terrain7,
        Terrain8,
        Terrain9,
        Terrain10,
        Terrain11,
        Terrain12,
        Terrain13,
        Terrain14,
        Terrain15,
        TerrainSimple1,
        TerrainSimple2,
        TerrainSimple3,
        TerrainSimple4,
        TerrainSimple5,
        TerrainSimple6,
        TerrainSimple7,
        TerrainSimple8,
        TerrainSimple9,
        TerrainSimple10,
        TerrainSimple11,
        TerrainSimple12,
        TerrainSimple13,
        TerrainSimple14,
        TerrainSimple15,
        Glass,
        NonTL,
        NormalMapSpecularThrough,
        Grass,
        NormalMapThroughSimple,
        NormalMapSpecularThroughSimple,
        Shore = 63,
        ShoreWet,
        Road2Pass,
        ShoreFoam,
        NonTLFlare,
        NormalMapThroughLowEnd,
        TerrainGrass1,
        TerrainGrass2,
        TerrainGrass3,
        TerrainGrass4,
        TerrainGrass5,
        TerrainGrass6,
        TerrainGrass7,
        TerrainGrass8,
        TerrainGrass9,
        TerrainGrass10,
        TerrainGrass11,
        TerrainGrass12,
        TerrainGrass13,
        TerrainGrass14,
        TerrainGrass15,
        Crater1,
        Crater2,
        Crater3,
        Crater4,
        Crater5,
        Crater6,
        Crater7,
        Crater8,
        Crater9,
        Crater10,
        Crater11,
        Crater12,
        Crater13,
        Crater14,
        Sprite,
        SpriteSimple,
        Cloud,
        Horizon,
        Super,
        Multi,
        TerrainX,
        TerrainSimpleX,
        TerrainGrassX,
        Tree,
        TreePRT,
        TreeSimple,
        Skin,
        CalmWater,
        GrassAToC,
    }

    /// <summary>
    /// Enum for all available Vertex Shaders
    /// </summary>
    public enum VertexShaderId
    {
        /// <summary>
        /// Numbered by position from Basic = 0 to Skin = 29, so inserting a member changes every
        /// later id.
        /// </summary>
        Basic,
        NormalMap,
        NormalMapDiffuse,
        BasicAlpha,
        NormalMapAlpha,
        NormalMapDiffuseAlpha,
        ShadowVolume,
        Water,
        WaterSimple,
        Sprite,
        Point,
        NormalMapThrough,
        TerrainAlpha,
        Terrain,
        BasicAS,
        NormalMapAS,
        NormalMapDiffuseAS,
        Glass,
        NormalMapSpecularThrough,
        NormalMapThroughNoFade,
        NormalMapSpecularThroughNoFade,
        TerrainX,
        TerrainSimpleX,
        Super,
        Multi,
        Tree,
        TreeNoFade,
        TreePRT,
        TreePRTNoFade,
        Skin
    }

    public enum TextureFilterType
    {
        /// <summary>
        /// Numbered from 0 by position, Point through Anisotropic = 3.
        /// </summary>
        Point,
        Linear,
        Triliniear,
        Anisotropic
    }

    public enum WRP_Format
    {
        /// <summary>
        /// Values are positions, not the numbers in the names: OPRW17 is 2, WVR8 is 5, WVR4 is 6
        /// and OPRW24 is 7.
        /// </summary>
        OPRW2,
        OPRW3,
        OPRW17,
        OPRW18,
        OPRW20,
        WVR8,
        WVR4,
        OPRW24
    }

    public enum AnimType
    {
        /// <summary>
        /// Rotation of the selection
        /// </summary>
        Rotation,
        /// <summary>
        /// Rotation in X-direction of the selection
        /// </summary>
	RotationX,
        /// <summary>
        /// Rotation in Y-direction of the selection
        /// </summary>
	RotationY,
        /// <summary>
        /// Rotation in Z-direction of the selection
        /// </summary>
	RotationZ,
        /// <summary>
        /// Translation of the selection
        /// </summary>
	Translation,
        /// <summary>
        /// Translation in X-direction of the selection
        /// </summary>
	TranslationX,
        /// <summary>
        /// Translation in Y-direction of the selection
        /// </summary>
	TranslationY,
        /// <summary>
        /// Translation in Z-direction of the selection
        /// </summary>
	TranslationZ,
        /// <summary>
        /// Directly control the selection
        /// </summary>
	Direct,
        /// <summary>
        /// Hide the selection
        /// </summary>
	Hide,
    }
}
