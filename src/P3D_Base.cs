using System;
using System.IO;

namespace ZENTAVIO {
	/// <summary>
	/// Represents a model in 3D space. Can be one of many format versions, with different
	/// data behind them.
	/// </summary>
	public abstract partial class P3D : ZENTAVIOBinaryFile {

		protected P3D_Format p3dType;


		/// <summary>
		/// Gets an instance of <see cref="ZENTAVIO.P3D"/> for the file specified.
		/// </summary>
		/// <param name="fileName">The file path to the model.</param>
		/// <returns>A P3D object representing the model. Throws if the specified
		/// file isn't a P3D file.</returns>
		public static P3D GetInstance(string fileName) {
			// Only the first four characters are read to choose the format. The reader is closed
			// before the chosen class reopens the file by name.
			var reader = new BinaryReader(File.OpenRead(fileName));

			string type = new string(reader.ReadChars(4));
			reader.Close();

			if (type == "ODOL") {
				return new ODOL(fileName);

			} else if (type == "MLOD") {
				return new MLOD(fileName);
			}

			// Any other signature ends here, including a file shorter than four bytes, for which
			// ReadChars returns fewer characters.
			throw new Exception("");
		}


		/// <summary>
		/// Scales the model by the given factor.
		/// </summary>
		/// <param name="f">The scalar for the model.</param>
		public abstract void scale(double f);


		/// <summary>
		/// Gets the height of the model.
		/// </summary>
		/// <returns>The height of the model, given in metres.</returns>
		public abstract double getHeight();
	}
}
