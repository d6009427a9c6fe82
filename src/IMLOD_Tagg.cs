namespace ZENTAVIO {
	/// <summary>
	/// Represents a file extension of a P3D file, used for storing additional model
	/// properties and values while keeping 100% compatibility with modelling utilities.
	/// Can either be altering existing data structures, or entirely new ones.
	/// </summary>
	public interface IMLOD_Tagg {

		/// <summary>
		/// Gets the name of the tagg.
		/// </summary>
		/// <remarks>Used to write to the file and also to categorise the tagg
		/// programmatically.</remarks>
		/// <value>The name of the tagg.</value>
		string TaggName { get; set; }


		/// <summary>
		/// Gets the size of the tagg within the file, ie. the number of following bytes.
		/// </summary>
		/// <value>A uint giving the size of the tagg data proceeding the item within
		/// the file.</value>
		/// <remarks>Where the data is dynamic, can be set at read.</remarks>
		uint DataSize { get; set; }


		/// <summary>
		/// Writes the tagg data to the specified file.
		/// </summary>
		/// <param name="output">A binary writer to write the data to.</param>
		void write(ZENTAVIOBinaryWriter output);
	}
}
