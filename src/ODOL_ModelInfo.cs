/*
 * Reads and writes a model-info block of an ODOL model whose layout depends on the P3D_Format
 * passed in. read and write walk the same fields in the same order and take the same format
 * checks, so a block read in one format is written back byte for byte in that format. Unnamed byte
 * runs are kept as raw arrays so that they survive the round trip. Size gives the block length
 * from which optional arrays were filled, so it is only right after read has run.
 */
namespace ZENTAVIO
{
    public struct ODOL_ModelInfo
    {
        private byte[] unk1; // 4
        private float sphere;
        private float copySphere;
        private byte[] unk2;
        private float viewDensity;
        private XYZVector bboxMin;
        private XYZVector bboxMax;
        private XYZVector autoCenterPos;
        private XYZVector unkXYZ;
        private XYZVector centerOfGravity;
        private XYZVector massVector1;
        private XYZVector massVector2;
        private XYZVector massVector3;
        private bool autoCenter;
        private bool lockAutoCenter;
        private bool unk4;
        private bool canOcclude;
        private bool unk5;
        private byte[] furtherBools;
        private byte[] thermalProfile;
        private bool prefershadowvolume;
        private byte unk6;
        private byte[] unk3;
        private bool animated;

        /// <summary>
        /// The fixed part comes first and is always read. The format then decides whether the two
        /// optional tails follow.
        /// </summary>
        public void read(ZENTAVIOBinaryReader input, P3D_Format type)
        {
            unk1 = input.ReadBytes(4);
            sphere = input.ReadSingle();
            copySphere = input.ReadSingle();
            // 32 raw bytes kept as they are.
            unk2 = input.ReadBytes(32);
            viewDensity = input.ReadSingle();
            bboxMin.read(input);
            bboxMax.read(input);
            autoCenterPos.read(input);
            unkXYZ.read(input);
            centerOfGravity.read(input);
            massVector1.read(input);
            massVector2.read(input);
            massVector3.read(input);
            autoCenter = input.ReadBoolean();
            lockAutoCenter = input.ReadBoolean();
            unk4 = input.ReadBoolean();
            canOcclude = input.ReadBoolean();
            unk5 = input.ReadBoolean();
            // Six more flag bytes, kept raw rather than split into separate bools.
            furtherBools = input.ReadBytes(6);
            // ODOL40 blocks end here. Every other format carries a 22-byte thermal profile plus
            // two more single bytes.
            if (type != P3D_Format.ODOL40)
            {
                thermalProfile = input.ReadBytes(22);
                prefershadowvolume = input.ReadBoolean();
                unk6 = input.ReadByte();
            }
            // Only ODOL48 adds this last tail. Because ODOL48 is not ODOL40, it also has the
            // thermal tail before it.
            if (type == P3D_Format.ODOL48)
            {
                unk3 = input.ReadBytes(3);
                animated = input.ReadBoolean();
            }
        }
        /// <summary>
        /// Must mirror read exactly. The caller has to pass the same format used for reading, or
        /// the optional arrays are skipped or written as left by read.
        /// </summary>
        public void write(ZENTAVIOBinaryWriter output,P3D_Format type)
        {
            output.Write(unk1);
            output.Write(sphere);
            output.Write(copySphere);
            output.Write(unk2);
            output.Write(viewDensity);
            bboxMin.write(output);
            bboxMax.write(output);
            autoCenterPos.write(output);
            unkXYZ.write(output);
            centerOfGravity.write(output);
            massVector1.write(output);
            massVector2.write(output);
            massVector3.write(output);
            output.Write(autoCenter);
            output.Write(lockAutoCenter);
            output.Write(unk4);
            output.Write(canOcclude);
            output.Write(unk5);
            output.Write(furtherBools);
            if (type != P3D_Format.ODOL40)
            {
                output.Write(thermalProfile);
                output.Write(prefershadowvolume);
                output.Write(unk6);
            }
            if (type == P3D_Format.ODOL48)
            {
                output.Write(unk3);
                output.Write(animated);
            }
        }
        public uint Size
        {
            get
            {
                // 155 is the fixed part: 4 + 4 + 4 + 32 + 4 = 48 bytes, plus eight vectors at 12
                // bytes each (96), plus 5 bools and 6 flag bytes (11).
                uint size = 155;
                // The thermal tail is 22 + 1 + 1 = 24 bytes, so a non-ODOL40 block gives 179 and
                // an ODOL48 block gives 183. An unread default struct gives 155.
                if (thermalProfile != null) size += 24;
                if (unk3 != null) size += 4;
                return size;
            }
        }
    }
}
