using System.IO;

namespace ZENTAVIO {
	#region Stages

	/// <summary>
	/// A file section/stage that aren't much use at all.
	/// </summary>
	/// <remarks>Used for a quickly comparable value for a section index.</remarks>
	public struct ODOL_Skeleton {

		private string skeletonName;
		private bool isInherited;

		private uint nBones;
		public string[,] bones;


		/// <summary>
		/// Gets the size of the section in the output file, in bytes.
		/// </summary>
		/// <value>A uint storing the section size output of bytes.</value>
		public uint Size {
			get {
				// An empty name is written as its terminator alone (1). Otherwise 6 is the name
				// terminator (1), isInherited (1) and nBones (4). Each bone adds two
				// terminators plus its two string lengths, counting one byte per character. For
				// example, name "ab" with one bone "x","y" gives 6 + 2 + 2 + 2 = 12.
				if (this.skeletonName == "") {
					return 1;
				}
				uint size = (uint)(6 + this.skeletonName.Length + this.nBones * 2);
				for (int i = 0; i < this.nBones; i++) {
					size += (uint)(this.bones[i, 0].Length + this.bones[i, 1].Length);
				}

				return size;
			}
		}


		/// <summary>
		/// Reads the section data into the structures of this type.
		/// </summary>
		public void read(ZENTAVIOBinaryReader input) {
			this.skeletonName = input.readAsciiz();
			// An empty skeleton name means no flag, count or bone names follow; write uses the
			// same rule.
			if (skeletonName != "") {
				this.isInherited = input.ReadBoolean();
				this.nBones = input.ReadUInt32();
				// Each bone needs at least two bytes, its two terminators, so a count above half
				// the remaining bytes is rejected before allocating.
				if (this.nBones > (input.BaseStream.Length - input.BaseStream.Position) / 2) {
					throw new EndOfStreamException();
				}
				this.bones = new string[this.nBones, 2];
				for (int i = 0; i < this.nBones; i++) {
					this.bones[i, 0] = input.readAsciiz();
					this.bones[i, 1] = input.readAsciiz();
				}
			}
		}


		/// <summary>
		/// Stages the file section for writing.
		/// </summary>
		public void write(ZENTAVIOBinaryWriter output) {
			output.writeAsciiz(this.skeletonName);
			if (skeletonName != "") {
				output.Write(this.isInherited);
				output.Write(this.nBones);
				for (int i = 0; i < this.nBones; i++) {
					output.writeAsciiz(this.bones[i, 0]);
					output.writeAsciiz(this.bones[i, 1]);
				}
			}
		}
	}

	#endregion


	/// <summary>
	/// Represents a proxy for the model... Not entirely sure what this is for though,
	/// since LODs exist...
	/// </summary>
	/// <remarks>Could be used for objects floating in the model (like an indicator).
	/// A model can have upto 256 proxies.</remarks>
	public struct ODOL_Proxy {

		private string proxyModel;

		private XYZVector[] rotationMatrix;
		private XYZVector translation;

		private uint sequenceID;
		private uint namedSelectionIndex;
		private int boneIndex;
		private uint sectionIndex;

		/// <summary>
		/// Reads the proxy data into the structures of <see cref="ODOL_Proxy"/>.
		/// </summary>
		public void read(ZENTAVIOBinaryReader input) {
			// Layout: model name, three rotation rows, translation, then sequenceID,
			// namedSelectionIndex, boneIndex and sectionIndex. write uses exactly this order.
			this.proxyModel = input.readAsciiz();

			// rotation
			this.rotationMatrix = new XYZVector[3];
			this.rotationMatrix[0].read(input);
			this.rotationMatrix[1].read(input);
			this.rotationMatrix[2].read(input);

			this.translation.read(input);

			this.sequenceID = input.ReadUInt32();
			this.namedSelectionIndex = input.ReadUInt32();
			// boneIndex is the only signed field, so a negative value survives the round trip.
			this.boneIndex = input.ReadInt32();
			this.sectionIndex = input.ReadUInt32();
		}


		/// <summary>
		/// Stages the proxy for writing.
		/// </summary>
		public void write(ZENTAVIOBinaryWriter output) {
			output.writeAsciiz(this.proxyModel);

			// rotation
			this.rotationMatrix[0].write(output);
			this.rotationMatrix[1].write(output);
			this.rotationMatrix[2].write(output);

			this.translation.write(output);

			output.Write(this.sequenceID);
			output.Write(this.namedSelectionIndex);
			output.Write(this.boneIndex);
			output.Write(this.sectionIndex);
		}


		/// <summary>
		/// Gets the size of the proxy data when written to a file, in bytes.
		/// </summary>
		/// <value>A uint giving the size of the proxy outputted to a file.</value>
		public uint Size {
			get {
				// 64 is four 12-byte vectors (48) plus four 4-byte fields (16); the 1 is the name
				// terminator. For example, a 10-character name gives 75.
				return (uint)this.proxyModel.Length + 1 + 64;
			}
		}
	}


	/// <summary>
	/// Represents an object within the LOD, can be either a selection of the model or
	/// the whole thing.
	/// </summary>
	public partial struct ODOL_LOD {

		/// <summary>
		/// Represents an ODOL LOD section/stage, ie. offset table.
		/// </summary>
		public struct ODOL_LOD_Offsets {

			private uint faceIndexCount;
			private uint nTextures;

			public float resolution;

			private uint faceOffset;
			private uint sth2;
			private uint vertexTableOffset;

			private uint nNormals;

			private uint sth3;
			private uint sth4;

			private uint texTableOffset;
			private uint vertTableOffset1;
			private uint vertTableOffset2;
			private uint normTableOffset;

			public ODOL_LOD_Offsets(ODOL_LOD_Offsets refLods) : this() {
				this = refLods;
			}


			/// <summary>
			/// Reads the item in the file into the internal structures.
			/// </summary>
			public void read(ZENTAVIOBinaryReader input) {
				// Thirteen 4-byte fields, 52 bytes in all. write emits them in the same order, so
				// the two must change together.
				this.faceIndexCount = input.ReadUInt32();
				this.nTextures = input.ReadUInt32();

				this.resolution = input.ReadSingle();

				this.faceOffset = input.ReadUInt32();
				this.sth2 = input.ReadUInt32();
				this.vertexTableOffset = input.ReadUInt32();

				this.nNormals = input.ReadUInt32();

				this.sth3 = input.ReadUInt32();
				this.sth4 = input.ReadUInt32();

				this.texTableOffset = input.ReadUInt32();
				this.vertTableOffset1 = input.ReadUInt32();
				this.vertTableOffset2 = input.ReadUInt32();
				this.normTableOffset = input.ReadUInt32();
			}


			/// <summary>
			/// Stages the data struct for writing.
			/// </summary>
			public void write(ZENTAVIOBinaryWriter output) {
				output.Write(this.faceIndexCount);
				output.Write(this.nTextures);

				output.Write(this.resolution);

				output.Write(this.faceOffset);
				output.Write(this.sth2);
				output.Write(this.vertexTableOffset);

				output.Write(this.nNormals);

				output.Write(this.sth3);
				output.Write(this.sth4);

				output.Write(this.texTableOffset);
				output.Write(this.vertTableOffset1);
				output.Write(this.vertTableOffset2);
				output.Write(this.normTableOffset);
			}
		}
	}
}
