using System.IO;
using System.Linq;

namespace ZENTAVIO {
	/// <summary>
	/// Reads and writes a binarised model: char[4] "ODOL"; uint version (a P3D_Format value); uint
	/// nLods; an ODOL_LOD_Offsets record per LOD, whose resolution gives that LOD's LodType;
	/// ODOL_ModelInfo; ODOL_Skeleton; uint dataOffset, where the first LOD starts; the LODs.
	/// </summary>
	public partial class ODOL {
		private ODOL_LOD.ODOL_LOD_Offsets[] lodOffsets;
		private ODOL_ModelInfo modelInfo;
		private ODOL_Skeleton skeleton;


		/// <summary>
		/// Reads the ODOL file at the given path.
		/// </summary>
		public ODOL(string fileName) {
			var input = new ZENTAVIOBinaryReader(new MemoryStream(File.ReadAllBytes(fileName)));
			this.LM = input.ReadChars(4);
			this.fileType = input.ReadInt32();
			this.p3dType = (P3D_Format)this.fileType;
			uint nLods = input.ReadUInt32();
			this.lodOffsets = new ODOL_LOD.ODOL_LOD_Offsets[nLods];
			for (int i = 0; i < nLods; i++) {
				this.lodOffsets[i].read(input);
			}
			this.modelInfo.read(input, this.p3dType);
			this.skeleton.read(input);
			this.dataOffset = input.ReadUInt32();
			this.lods = new ODOL_LOD[nLods];
			for (int i = 0; i < nLods; i++) {
				this.lods[i].read(input, this.p3dType, new LodType { resolution = this.lodOffsets[i].resolution });
			}
			input.Close();
		}


		/// <summary>
		/// Writes the model in the layout the constructor reads, with dataOffset worked out from
		/// the sizes of the parts before the LODs.
		/// </summary>
		public void write(ZENTAVIOBinaryWriter output) {
			// signature, version and nLods (12), 52 bytes per offset record, dataOffset (4)
			this.dataOffset = (uint)(16 + 52 * this.lods.Length) + this.modelInfo.Size + this.skeleton.Size;
			output.Write(this.LM);
			output.Write(this.fileType);
			output.Write((uint)this.lods.Length);
			foreach (ODOL_LOD.ODOL_LOD_Offsets offsets in this.lodOffsets) {
				offsets.write(output);
			}
			this.modelInfo.write(output, this.p3dType);
			this.skeleton.write(output);
			output.Write(this.dataOffset);
			foreach (ODOL_LOD lod in this.lods) {
				lod.write(output, this.p3dType);
			}
		}


		/// <summary>
		/// Scales every LOD (through WPF, so only where WPF runs).
		/// </summary>
		public override void scale(double f) {
			for (int i = 0; i < this.lods.Length; i++) {
				this.lods[i].scale(f);
			}
		}


		/// <summary>
		/// Gets the height of the first LOD in resolution order.
		/// </summary>
		public override double getHeight() {
			return this.lods.Min().getHeight();
		}
	}
}
