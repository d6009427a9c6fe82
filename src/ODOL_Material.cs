/*
 * Reads and writes a material in one fixed field order, and Size predicts how many bytes write
 * will emit. The two counts, nStages and nTexGens, are read before any stage data and then size
 * the two arrays that follow. All stage textures come first and all stage transforms come after
 * them, and write keeps that same order so that a read followed by a write gives back the same
 * bytes. Size adds the fixed part, the lengths of the two strings and the size of each stage
 * texture.
 */
namespace ZENTAVIO
{
    /// <summary>
    /// A material: asciiz name; uint version; six colours; float specularPower; uint pixel and
    /// vertex shader ids, mainLight and fogMode; asciiz surfaceFile; uint renderFlags, nStages and
    /// nTexGens; then the stage textures and the stage transforms.
    /// </summary>
    public struct ODOL_Material
    {
        public string materialName;
        private uint version;
        private D3D_Color emissive;
        private D3D_Color ambient;
        private D3D_Color diffuse;
        private D3D_Color forcedDiffuse;
        private D3D_Color specular;
        private D3D_Color specular2;
        private float specularPower;
        private PixelShaderId pixelShaderId;
        private VertexShaderId vertexShaderId;
        private uint mainLight;
        private uint fogMode;
        private string surfaceFile;
        private uint renderFlags;
        private uint nStages;
        private uint nTexGens;
        private StageTexture[] stageTextures;
        private StageTransform[] stageTransforms;

        public uint Size
        {
            get
            {
                // Two terminators (2), version (4), six 16-byte colours (96), specularPower (4),
                // seven uints (28) and 52 bytes per stage transform.
                uint size = (uint)(134 + this.materialName.Length + this.surfaceFile.Length) + 52 * this.nTexGens;
                for (int i = 0; i < this.nStages; i++)
                {
                    // Stage textures hold variable-length data, so each one reports its own size.
                    // The stage transforms are all the same size and are counted in the line
                    // above.
                    size += this.stageTextures[i].Size;
                }
                return size;
            }
        }

        public void read(ZENTAVIOBinaryReader input)
        {
            this.materialName = input.readAsciiz();
            this.version = input.ReadUInt32();
            this.emissive.read(input);
            this.ambient.read(input);
            this.diffuse.read(input);
            this.forcedDiffuse.read(input);
            this.specular.read(input);
            this.specular2.read(input);
            this.specularPower = input.ReadSingle();
            // The raw uints are cast straight to the shader enums, so a value with no named member
            // is still kept and is written back unchanged.
            this.pixelShaderId = (PixelShaderId)input.ReadUInt32();
            this.vertexShaderId = (VertexShaderId)input.ReadUInt32();
            this.mainLight = input.ReadUInt32();
            this.fogMode = input.ReadUInt32();
            this.surfaceFile = input.readAsciiz();
            this.renderFlags = input.ReadUInt32();
            // Both counts must be read before either array, because the stage textures come right
            // after nTexGens in the stream.
            this.nStages = input.ReadUInt32();
            this.nTexGens = input.ReadUInt32();
            this.stageTextures = new StageTexture[this.nStages];
            for (int i = 0; i < this.nStages; i++)
            {
                this.stageTextures[i].read(input);
            }
            this.stageTransforms = new StageTransform[this.nTexGens];
            for (int i = 0; i < this.nTexGens; i++)
            {
                this.stageTransforms[i].read(input);
            }
        }

        public void write(ZENTAVIOBinaryWriter output)
        {
            output.writeAsciiz(this.materialName);
            output.Write(this.version);
            this.emissive.write(output);
            this.ambient.write(output);
            this.diffuse.write(output);
            this.forcedDiffuse.write(output);
            this.specular.write(output);
            this.specular2.write(output);
            output.Write(this.specularPower);
            output.Write((uint)this.pixelShaderId);
            output.Write((uint)this.vertexShaderId);
            output.Write(this.mainLight);
            output.Write(this.fogMode);
            output.writeAsciiz(this.surfaceFile);
            output.Write(this.renderFlags);
            // The counts are written from the fields rather than from the array lengths, so the
            // arrays must match nStages and nTexGens before write is called.
            output.Write(this.nStages);
            output.Write(this.nTexGens);
            for (int i = 0; i < this.nStages; i++)
            {
                this.stageTextures[i].write(output);
            }
            for (int i = 0; i < this.nTexGens; i++)
            {
                this.stageTransforms[i].write(output);
            }
        }
    }
}
