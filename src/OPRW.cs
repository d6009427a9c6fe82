namespace ZENTAVIO {
	/// <summary>
	/// Represents a TERRAIN collection of objects. This file class is inherited
	/// by both OFP and ArmA file formats. It's specified so that it can store values
	/// easily in memory and that accesses are consistant. The OFP and ArmA formats
	/// define how to read and write to the formatted files and initialise the internal
	/// data structures.
	/// </summary>
	/// <remarks>These work surprisingly well with O2's editor, since it hasn't crashed
	/// yet, AFAIK. Remember to convert indices read to normal 0-based when dealing with
	/// the data. OPRW seems to be called because the REAL string is placed upside down
	/// so that the two first bytes are switched, and thus 'RPOW'. Note that it changes
	/// to 'OPRW' for ArmA files.</remarks>
	public abstract class OPRW : WRP {

		/// <summary>
		/// Kept as uint, so a long stream Position must be cast when it is stored here.
		/// </summary>
		protected uint pModels;
		protected uint pPeaks;


		/// <summary>
		/// Stores the names of the models that are used by the terrain, represented
		/// by it's index.
		/// </summary>
		/// <remarks>The position of the name within the string array represents the
		/// index within <see cref="ZENTAVIO.OPRW.getObjects"/>. Could be optimised by
		/// storing offset and retrieving same way, but must cast as uint when working
		/// out file positions.</remarks>
		public abstract string[] getModels();


		/// <summary>
		/// Gets a 3 by N array of peaks within the terrain, whether it be hills or dandelions.
		/// </summary>
		/// <returns>Ordinates making up the peaks.</returns>
		public abstract float[,] getPeaks();
	}
}
