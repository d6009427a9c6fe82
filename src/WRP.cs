namespace ZENTAVIO {
	/// <summary>
	/// Represents a TERRAIN object set, building objects and the such. Both OFP and
	/// ArmA based files are related to this abstract class.
	/// </summary>
	public abstract class WRP : ZENTAVIO_File {

		protected uint pElevation;
		protected uint pMaterialIndices;
		protected uint pObjects;

		protected WRP_Format format;

		// there are two variants of this file, one can be OPRW (or RPOW for reverse byte order)
		// and the other is WRPF
		// OPRW is (often) used for OFP files, and WRPF for ArmA.
		// These contain the class IDs of the objects semi-statically placed within the map
		// (where new objects can _usually_ be placed - also for the functions removing them).

		protected uint gridX = 256;
		/// <summary>
		/// The defaults give a 256 by 256 grid, the 65,536 points described for getElevation and
		/// getMaterialIndices.
		/// </summary>
		protected uint gridY = 256;
		/// <summary>
		/// With the defaults, 256 points at 50 apart give 256 × 50 = 12,800 across.
		/// </summary>
		protected float gridSize = 50;  // surface from one grid point to another

		/// <summary>
		/// The texture grid is sized separately from the elevation grid, though both default to
		/// 256.
		/// </summary>
		protected uint texX = 256;
		protected uint texY = 256;

		protected uint pMaterials;


		/// <summary>
		/// Gets the elevation data of the terrain.
		/// </summary>
		/// <returns>A two-dimensional array storing the elevation for each of the
		/// 65,536 grid points.</returns>
		public abstract WRP_Elevation getElevation();


		/// <summary>
		/// Gets the unique material index for the given grid point, so the
		/// materials array can be used by its index, and to be easily used with
		/// O2 terrain generation. <para>Neither OPRW nor WRPF have the data for
		/// textures on this straight grid though. You will need to define that data
		/// yourself.</para>
		/// </summary>
		/// <returns>A two-dimensional array of indices on a 256 by 256 point grid.</returns>
		/// <remarks>Must be converted to 1-based (from 0-based) for O2.</remarks>
		public abstract ushort[,] getMaterialIndices();


		/// <summary>
		/// Gets an array of the materials used (as paths in the case of ArmA)
		/// for the terrain rendering.
		/// </summary>
		/// <returns>An array of strings giving the material paths to load which
		/// are set at the points indicated by <see cref="ZENTAVIO.WRP.getMaterialIndices"/></returns>
		public abstract string[] getMaterials();


		/// <summary>
		/// Retrieves the object set fixed to their respective points in the world.
		/// </summary>
		/// <returns>An array of object definitions giving the object's position in
		/// 3D-space and it's model's index in the 'model names' list.</returns>
		public abstract WRP_Object[] getObjects();
	}


	/// <summary>
	/// Represents terrain as represented within the OperationFlashpoint.Worlds and ZENTAVIO.Worlds
	/// config entities.
	/// </summary>
	/// <remarks>This data is stored within WRP.</remarks>
	public struct WRP_TerrainConfig {

		/// <summary>
		/// A path to a bank of terrain textures that are commonly used, like dirt, grass and sand.
		/// </summary>
		public string globalTextureBank;

		/// <summary>
		/// A path to a bank of terrain textures that are specific to this dataset.
		/// </summary>
		public string localTextureBank;


		/// <summary>
		/// Describes the color/shades that are blended across the heightmap.
		/// </summary>
		public ColorRGB[] colorRamp;


		/// <summary>
		/// The number of vertices along a single edge of a terrain tile.
		/// </summary>
		public uint tileResolution;

		/// <summary>
		/// Determines how far into the tile the terrain must stay within
		/// it's vertex before being affected by the next tile.
		/// </summary>
		/// <remarks>Calculated with R<sub>0</sub> = T<sub>size</sub> - 3F(T<sub>size</sub> / N<sub>ver</sub>) would suggest the default is 3
		/// vertices.</remarks>
		public float tileMargin;


		/// <summary>
		/// The path to the objects list which are loaded with terrain.
		/// </summary>
		public string objectsList;
	}
}
