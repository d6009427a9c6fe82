using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZENTAVIO {
	/// <summary>
	/// Represents an editable model (MLOD): char[4] "MLOD"; uint version (257); uint nLods; then
	/// the LODs.
	/// </summary>
	public class MLOD : P3D {

		private MLOD_LOD[] lods;


		/// <summary>
		/// Reads every LOD of the MLOD file at the given path.
		/// </summary>
		public MLOD(string fileName) {
			var input = new ZENTAVIOBinaryReader(new MemoryStream(File.ReadAllBytes(fileName)));
			// P3D.GetInstance has checked the signature; the version is always 257.
			input.ReadBytes(8);
			this.p3dType = P3D_Format.MLOD_P3DM;
			this.lods = new MLOD_LOD[input.ReadUInt32()];
			for (int i = 0; i < this.lods.Length; i++) {
				this.lods[i] = new MLOD_LOD();
				this.lods[i].read(input);
			}
			input.Close();
		}


		/// <summary>
		/// Writes the model in the layout the constructor reads.
		/// </summary>
		public void write(ZENTAVIOBinaryWriter output) {
			output.Write("MLOD".ToCharArray());
			output.Write(257u);
			output.Write((uint)this.lods.Length);
			foreach (MLOD_LOD lod in this.lods) {
				lod.write(output);
			}
		}


		public override void scale(double f) {
			foreach (MLOD_LOD lod in this.lods) {
				for (int i = 0; i < lod.nPoints; i++) {
					lod.points[i].position.x = (float)(lod.points[i].position.x * f);
					lod.points[i].position.y = (float)(lod.points[i].position.y * f);
					lod.points[i].position.z = (float)(lod.points[i].position.z * f);
				}
			}
		}


		/// <summary>
		/// Gets the extent in y of the points of the LOD with the lowest resolution.
		/// </summary>
		public override double getHeight() {
			MLOD_Point[] points = this.lods.MinBy(lod => lod.lodType.resolution).points;
			return points.Max(p => p.position.y) - points.Min(p => p.position.y);
		}
	}


	/// <summary>
	/// One LOD of an MLOD file: char[4] "P3DM"; uint 28; uint 256; uint nPoints, nNormals, nFaces
	/// and flags; the points, normals and faces; char[4] "TAGG"; the taggs, ending with
	/// "#EndOfFile#"; then float resolution.
	/// </summary>
	public class MLOD_LOD {

		public LodType lodType;
		public uint nPoints;
		public MLOD_Point[] points;
		public uint nNormals;
		private XYZVector[] normals;
		public uint nFaces;
		public MLOD_Face[] faces;
		private uint flags;
		public List<IMLOD_Tagg> taggs;


		public void read(ZENTAVIOBinaryReader input) {
			input.ReadBytes(12);  // "P3DM", 28 and 256
			this.nPoints = input.ReadUInt32();
			this.nNormals = input.ReadUInt32();
			this.nFaces = input.ReadUInt32();
			this.flags = input.ReadUInt32();
			this.points = new MLOD_Point[this.nPoints];
			for (int i = 0; i < this.nPoints; i++) {
				this.points[i].position.read(input);
				this.points[i].pointFlags = input.ReadUInt32();
			}
			this.normals = new XYZVector[this.nNormals];
			for (int i = 0; i < this.nNormals; i++) {
				this.normals[i].read(input);
			}
			this.faces = new MLOD_Face[this.nFaces];
			for (int i = 0; i < this.nFaces; i++) {
				this.faces[i] = new MLOD_Face();
				this.faces[i].read(input);
			}

			input.ReadBytes(4);  // "TAGG"
			this.taggs = new List<IMLOD_Tagg>();
			while (true) {
				input.ReadBoolean();  // is Tagg
				string name = input.readAsciiz();
				uint dataSize = input.ReadUInt32();
				if (name == "#EndOfFile#") {
					break;
				}
				switch (name) {
					case "#SharpEdges#":
						var sharpEdges = new MLOD_SharpEdges_Tagg { TaggName = name, DataSize = dataSize };
						sharpEdges.read(input);
						this.taggs.Add(sharpEdges);
						break;
					case "#Property#":
						var property = new MLOD_Property_Tagg { TaggName = name, DataSize = dataSize };
						property.read(input);
						this.taggs.Add(property);
						break;
					case "#Mass#":
						var mass = new MLOD_Mass_Tagg { TaggName = name, DataSize = dataSize };
						mass.read(input);
						this.taggs.Add(mass);
						break;
					case "#Selected#":
						var selected = new MLOD_Selected_Tagg { TaggName = name, DataSize = dataSize };
						selected.read(input, this.nPoints, this.nFaces);
						this.taggs.Add(selected);
						break;
					case "#Animation#":
						var animation = new MLOD_Animation_Tagg { TaggName = name, DataSize = dataSize };
						animation.read(input);
						this.taggs.Add(animation);
						break;
					case "#UVSet#":
						var uvSet = new MLOD_UVSet_Tagg { TaggName = name, DataSize = dataSize };
						uvSet.read(input, this.faces);
						this.taggs.Add(uvSet);
						break;
					default:
						if (name.StartsWith("#")) {
							// a tagg without a class here is stepped over
							input.Position += dataSize;
						} else {
							var namedSelection = new MLOD_NamedSelection_Tagg { TaggName = name, DataSize = dataSize };
							namedSelection.read(input, this.nPoints, this.nFaces);
							this.taggs.Add(namedSelection);
						}
						break;
				}
			}
			this.lodType.resolution = input.ReadSingle();
		}


		public void write(ZENTAVIOBinaryWriter output) {
			output.Write("P3DM".ToCharArray());
			output.Write(28u);
			output.Write(256u);
			output.Write(this.nPoints);
			output.Write(this.nNormals);
			output.Write(this.nFaces);
			output.Write(this.flags);
			for (int i = 0; i < this.nPoints; i++) {
				this.points[i].position.write(output);
				output.Write(this.points[i].pointFlags);
			}
			for (int i = 0; i < this.nNormals; i++) {
				this.normals[i].write(output);
			}
			for (int i = 0; i < this.nFaces; i++) {
				this.faces[i].write(output);
			}

			output.Write("TAGG".ToCharArray());
			foreach (IMLOD_Tagg tagg in this.taggs) {
				tagg.write(output);
			}
			output.Write(true);
			output.writeAsciiz("#EndOfFile#");
			output.Write(0u);
			output.Write(this.lodType.resolution);
		}
	}


	public struct MLOD_Point {
		public XYZVector position;
		public uint pointFlags;
	}


	public struct MLOD_Vertex {
		public uint pointIndex;
		public uint normalIndex;
		public float u;
		public float v;
	}


	/// <summary>
	/// A face: uint nVertices (3 or 4); always four vertices of uint pointIndex, uint normalIndex,
	/// float u and float v; uint faceFlags; asciiz texture; asciiz material.
	/// </summary>
	public class MLOD_Face {

		public uint nVertices;
		public MLOD_Vertex[] vertices;
		public uint faceFlags;
		public string texture;
		public string material;


		public void read(ZENTAVIOBinaryReader input) {
			this.nVertices = input.ReadUInt32();
			this.vertices = new MLOD_Vertex[4];
			for (int i = 0; i < 4; i++) {
				this.vertices[i].pointIndex = input.ReadUInt32();
				this.vertices[i].normalIndex = input.ReadUInt32();
				this.vertices[i].u = input.ReadSingle();
				this.vertices[i].v = input.ReadSingle();
			}
			this.faceFlags = input.ReadUInt32();
			this.texture = input.readAsciiz();
			this.material = input.readAsciiz();
		}


		public void write(ZENTAVIOBinaryWriter output) {
			output.Write(this.nVertices);
			for (int i = 0; i < 4; i++) {
				output.Write(this.vertices[i].pointIndex);
				output.Write(this.vertices[i].normalIndex);
				output.Write(this.vertices[i].u);
				output.Write(this.vertices[i].v);
			}
			output.Write(this.faceFlags);
			output.writeAsciiz(this.texture);
			output.writeAsciiz(this.material);
		}
	}
}
