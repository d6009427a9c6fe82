using System.IO;

namespace ZENTAVIO {
	/// <summary>
	/// Represents a tagg storing the edges for each face, useful for O2 script computation,
	/// but not required. If a conformant one isn't found, one will be made at runtime.
	/// </summary>
	/// <remarks>It is saved in the Tagg structure, so that it can be easily deleted.</remarks>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_SharpEdges_Tagg : IMLOD_Tagg {

		/// <summary>
		/// Each row is one edge: the two point indices, 8 bytes per row in the file.
		/// </summary>
		public uint[,] pointIndices;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		public void read(ZENTAVIOBinaryReader input) {
			// An oversized DataSize is rejected before the array is allocated, so a corrupt size
			// cannot request more rows than the remaining bytes could hold.
			if (this.DataSize > input.BaseStream.Length - input.BaseStream.Position) {
				throw new EndOfStreamException();
			}

			// Bytes beyond a multiple of 8 are not read; for example, DataSize 20 gives 2 edges.
			uint count = this.DataSize / 8;
			this.pointIndices = new uint[count, 2];
			for (int i = 0; i < count; i++) {
				this.pointIndices[i, 0] = input.ReadUInt32();
				this.pointIndices[i, 1] = input.ReadUInt32();
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			// Every tagg starts with a true flag, the zero-terminated name and the payload size.
			// DataSize is written as stored, not recomputed, so it must equal 8 times the number
			// of rows in pointIndices.
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			uint count = this.DataSize / 8;
			for (int i = 0; i < count; i++) {
				output.Write(pointIndices[i, 0]);
				output.Write(pointIndices[i, 1]);
			}
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg containing a key-value pair of properties for the whole object.
	/// </summary>
	/// <remarks>A LOD can contain multiple of these.</remarks>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_Property_Tagg : IMLOD_Tagg {

		public string name;
		public string value;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		public void read(ZENTAVIOBinaryReader input) {
			// Name and value are fixed 64-byte fields. DataSize is not consulted, so the payload
			// is taken to be exactly 128 bytes.
			this.name = input.readAscii(64);
			this.value = input.readAscii(64);
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			output.writeAscii(this.name, 64);
			output.writeAscii(this.value, 64);
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg containing the mass for each vertex, useful in O2 script computation.
	/// </summary>
	/// <remarks>A LOD can contain multiple sets of mass, meaning there'll be multiple taggs.</remarks>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_Mass_Tagg : IMLOD_Tagg {

		/// <summary>
		/// One 4-byte float per vertex.
		/// </summary>
		public float[] mass;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		public void read(ZENTAVIOBinaryReader input) {
			if (this.DataSize > input.BaseStream.Length - input.BaseStream.Position) {
				throw new EndOfStreamException();
			}

			// For example, DataSize 12 gives 3 values; any remainder below 4 bytes is skipped.
			uint count = this.DataSize / 4;
			this.mass = new float[count];
			for (int i = 0; i < count; i++) {
				this.mass[i] = input.ReadSingle();
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			// DataSize must equal 4 times mass.Length, because the loop below runs on DataSize,
			// not on the array length.
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			uint count = this.DataSize / 4;
			for (int i = 0; i < count; i++) {
				output.Write(this.mass[i]);
			}
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg that stores what reacts to forces in a physics simulation.
	/// </summary>
	/// <remarks>A LOD can contain multiple of these.</remarks>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_Selected_Tagg : IMLOD_Tagg {

		public byte[] weightedPoints;
		public byte[] faces;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		/// <param name="nPoints">The total number of points in the LOD file.</param>
		/// <param name="nFaces">The total number of faces in the LOD file.</param>
		public void read(ZENTAVIOBinaryReader input, uint nPoints, uint nFaces) {
			// The cast to long keeps the sum of the two uint counts from wrapping before the
			// comparison.
			if ((long)nPoints + nFaces > input.BaseStream.Length - input.BaseStream.Position) {
				throw new EndOfStreamException();
			}

			// The payload is one byte per point and then one byte per face. Its length comes from
			// the LOD counts, not from DataSize.
			this.weightedPoints = new byte[nPoints];
			for (int i = 0; i < nPoints; i++) {
				this.weightedPoints[i] = input.ReadByte();
			}

			this.faces = new byte[nFaces];
			for (int i = 0; i < nFaces; i++) {
				this.faces[i] = input.ReadByte();
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			// DataSize is written as stored, while the bytes that follow are weightedPoints.Length
			// plus faces.Length; the two must agree.
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			for (int i = 0; i < this.weightedPoints.Length; i++) {
				output.Write(this.weightedPoints[i]);
			}

			for (int i = 0; i < this.faces.Length; i++) {
				output.Write(this.faces[i]);
			}
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg that stores in 3D space the animation of the hands (for soldiers).
	/// </summary>
	/// <remarks>It appears that frames (3) is a constant amount.</remarks>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_Animation_Tagg : IMLOD_Tagg {

		public float frameTime;
		public XYZVector[] framePoints;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		public void read(ZENTAVIOBinaryReader input) {
			// A DataSize below 4 is rejected first, so the subtraction below cannot wrap around.
			if (this.DataSize < 4 || this.DataSize > input.BaseStream.Length - input.BaseStream.Position) {
				throw new EndOfStreamException();
			}

			// The payload is a 4-byte frame time followed by 12-byte vectors; for example,
			// DataSize 40 gives 3 points.
			uint count = (this.DataSize - 4) / 12;

			this.frameTime = input.ReadSingle();
			this.framePoints = new XYZVector[count];
			for (int i = 0; i < count; i++) {
				this.framePoints[i].read(input);
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			output.Write(this.frameTime);
			for (int i = 0; i < this.framePoints.Length; i++) {
				this.framePoints[i].write(output);
			}
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg storing some points and faces that make up a subset of the object.
	/// </summary>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_NamedSelection_Tagg : IMLOD_Tagg {

		public byte[] points;
		public byte[] faces;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		/// <param name="nPoints">The total number of points in the LOD file.</param>
		/// <param name="nFaces">The total number of faces in the LOD file.</param>
		public void read(ZENTAVIOBinaryReader input, uint nPoints, uint nFaces) {
			// The cast to long keeps nPoints plus nFaces from wrapping before the comparison.
			if ((long)nPoints + nFaces > input.BaseStream.Length - input.BaseStream.Position) {
				throw new EndOfStreamException();
			}

			// One byte per point, then one per face, in that order; write emits them in the same
			// order.
			this.points = new byte[nPoints];
			for (int i = 0; i < nPoints; i++) {
				this.points[i] = input.ReadByte();
			}

			this.faces = new byte[nFaces];
			for (int i = 0; i < nFaces; i++) {
				this.faces[i] = input.ReadByte();
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			for (int i = 0; i < this.points.Length; i++) {
				output.Write(this.points[i]);
			}

			for (int i = 0; i < this.faces.Length; i++) {
				output.Write(this.faces[i]);
			}
		}

		#endregion
	}


	/// <summary>
	/// Represents a tagg storing one set of texture coordinates, a u and v pair for every vertex
	/// of every face.
	/// </summary>
	/// <seealso cref="ZENTAVIO.MLOD"/>
	public class MLOD_UVSet_Tagg : IMLOD_Tagg {

		public uint uvSetNr;
		/// <summary>
		/// One array per face: [vertex, 0] is u and [vertex, 1] is v.
		/// </summary>
		public float[][,] faceUVs;


		#region IMLOD_Tagg Members

		public string TaggName { get; set; }

		public uint DataSize { get; set; }


		/// <summary>
		/// Reads the tagg data into the internal data structures.
		/// </summary>
		/// <param name="input">A ZENTAVIOBinaryReader for the MLOD file.</param>
		/// <param name="faces">The faces of the LOD, which tell how many vertices each has.</param>
		public void read(ZENTAVIOBinaryReader input, MLOD_Face[] faces) {
			this.uvSetNr = input.ReadUInt32();
			this.faceUVs = new float[faces.Length][,];
			for (int i = 0; i < faces.Length; i++) {
				this.faceUVs[i] = new float[faces[i].nVertices, 2];
				for (int j = 0; j < faces[i].nVertices; j++) {
					this.faceUVs[i][j, 0] = input.ReadSingle();
					this.faceUVs[i][j, 1] = input.ReadSingle();
				}
			}
		}


		/// <summary>
		/// Writes the taggs data to the given output.
		/// </summary>
		/// <param name="output">A ZENTAVIOBinaryWriter for the MLOD file.</param>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(true);  // is Tagg
			output.writeAsciiz(this.TaggName);
			output.Write(this.DataSize);  // tagg data size

			// now write the data
			output.Write(this.uvSetNr);
			for (int i = 0; i < this.faceUVs.Length; i++) {
				for (int j = 0; j < this.faceUVs[i].GetLength(0); j++) {
					output.Write(this.faceUVs[i][j, 0]);
					output.Write(this.faceUVs[i][j, 1]);
				}
			}
		}

		#endregion
	}
}
