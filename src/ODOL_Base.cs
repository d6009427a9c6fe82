namespace ZENTAVIO {
	/// <summary>
	/// Contains both OFP and ArmA binarised model format encoding parameters and
	/// functions to read and write to.
	/// </summary>
	public partial class ODOL : P3D {
		private int fileType;
		private uint dataOffset;
		private char[] LM;
		/// <summary>
		/// One element per level of detail.
		/// </summary>
		private ODOL_LOD[] lods;
	}
}
