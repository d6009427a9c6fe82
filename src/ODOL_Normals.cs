namespace ZENTAVIO {
	/// <summary>
	/// Represents a compressed set of data that was previously facial of it's former
	/// uncompressed state, normals in this case.
	/// </summary>
	/// <remarks>Can either use LZO (ArmA) or LZSS (OFP) compression, decompression
	/// methods are available.</remarks>
	public struct ODOL_Normals {
		private uint nNormals;
		private bool defaultFill;
		private byte[] defaultValue;

		public CompressedData normals;


		/// <summary>
		/// Gets the full size of the compressed data, so that when written to a file, one knows
		/// what the output size of the data is.
		/// </summary>
		/// <value>Returns the parameter count summed with the size of the resulting compressed set.</value>
		public uint Size {
			get {
				if (this.defaultFill) {
					// 5 is nNormals (4) plus defaultFill (1). With defaultFill set, only the
					// default value follows: 4 bytes for LZO formats, 12 for LZSS.
					return 5 + (uint)this.defaultValue.Length;
				}
				return 5 + this.normals.Size;
			}
		}


		/// <summary>
		/// Reads the uncompressed data from the stream into the internal structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader.</param>
		/// <param name="type">The model format type.</param>
		/// <remarks>Called magically after reading the section headers.</remarks>
		public void read(ZENTAVIOBinaryReader input, P3D_Format type) {
			this.nNormals = input.ReadUInt32();
			this.defaultFill = input.ReadBoolean();

			// check file format type
			if (type >= P3D_Format.ODOL31) {
				// read LZO parameters
				if (this.defaultFill) {
					this.defaultValue = input.ReadBytes(4);
				} else {
					// The argument is the expected decompressed length, not the compressed size in
					// the file.
					this.normals = input.readLZO(this.nNormals * 4);
				}
			} else {
				// read LZSS parameters
				if (this.defaultFill) {
					this.defaultValue = input.ReadBytes(12);
				} else {
					this.normals = input.readLZSS(this.nNormals * 12);
				}
			}
		}


		/// <summary>
		/// Writes the data into the stream in compressed form.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(this.nNormals);
			output.Write(this.defaultFill);

			if (this.defaultFill) {
				output.Write(this.defaultValue);
			} else {
				// The format type is not needed here, because the compressed block is written back
				// in the form it was read.
				this.normals.write(output);
			}
		}
	}
}
