using System;
using System.IO;

namespace ZENTAVIO {
	/// <summary>
	/// Represents an RTM file, which stores bone transformations for skeletons in
	/// ArmA (X3) and Operation Flashpoint.
	/// </summary>
	/// <remarks>This only represents the ArmA version, remember to look at the latter
	/// version's specification when implementing the 'old' version.
	/// ArmA animations are stored in this format, since they are rough and recorded
	/// data.</remarks>
	public class RTM : ZENTAVIO_File {

		private uint pFrames;
		private uint pBones;

		private uint nFrames;


		/// <summary>
		/// Gets how many frames there are within the animation.
		/// </summary>
		public uint getFrameCount() {
			return this.nFrames;
		}


		/// <summary>
		/// Retrieves the names of the bones associated with this set of animations.
		/// </summary>
		/// <returns>An array of discrete strings containing a bone name each.</returns>
		public string[] getBones() {
			// This moves the shared stream position, so it must not run in the middle of another
			// read on the same stream.
			this.memStream.Position = this.pBones;

			// read section data into local data structures
			uint nBones = input.ReadUInt32();
			// Every name takes at least its terminator byte, so a count above the remaining bytes
			// is rejected.
			if (nBones > this.memStream.Length - this.memStream.Position) {
				throw new EndOfStreamException();
			}
			string[] data = new string[nBones];
			for (int i = 0; i < nBones; i++) {
				data[i] = readAsciiz();
			}

			return data;
		}


		/// <summary>
		/// Reads the file data into internal arrays and structures.
		/// </summary>
		public RTM(string file) {
			this.init(file);

			// check the signature is appropriate
			string expectedSig = "BMTR";
			string signature = new string(input.ReadChars(4));
			if (expectedSig != signature) {
				throw new Exception("BMTR signature expected.");
			}

			// skip 17 bytes
			this.memStream.Position += 17;

			// Read how many frames
			this.nFrames = input.ReadUInt32();

			// skip 8 bytes
			this.memStream.Position += 8;

			// mark the position of the bone data
			this.pBones = (uint)this.memStream.Position;

			// read the section into local data structures
			// skip string section
			uint nBones = input.ReadUInt32();
			if (nBones > this.memStream.Length - this.memStream.Position) {
				throw new EndOfStreamException();
			}
			for (int i = 0; i < nBones; i++) {
				readAsciiz();
			}

			// skip the bone indices array
			uint nBoneIndices = input.ReadUInt32();
			// Each index is 4 bytes, hence the division. The multiplication below is done in long,
			// so 4 times a large count cannot overflow uint.
			if (nBoneIndices > (this.memStream.Length - this.memStream.Position) / 4) {
				throw new EndOfStreamException();
			}
			this.memStream.Position += 4 * (long)nBoneIndices;

			// mark the beginning of the animation frames
			this.pFrames = (uint)this.memStream.Position;

			// read through animation frame data
			// Frames have no offset table. Each one is a key count followed by LZO data that
			// decompresses to nKeys × 14 bytes, so the whole set must be decoded to find where it
			// ends.
			for (int i = 0; i < this.nFrames; i++) {
				uint nKeys = input.ReadUInt32();
				readLZO(nKeys * 14);
			}
		}


		/// <summary>
		/// Gets the bone orientation data for a given frame.
		/// </summary>
		/// <param name="frame">The frame to be got.</param>
		/// <returns>The decompressed orientation data for each bone in the frame,
		/// or null if the frame doesn't exist.</returns>
		public byte[] getBoneOrientationData(uint frame) {
			// Every frame before the requested one is decompressed again, so the cost grows with
			// the frame number. If frame is nFrames or more, the loop ends and null is returned.
			this.memStream.Position = this.pFrames;
			byte[] keyData = null;
			for (int i = 0; i < this.nFrames; i++) {
				// read section into local data structures
				uint nKeys = input.ReadUInt32();
				readLZO(nKeys * 14, out keyData);

				// return the data if it's the right key..
				if (frame == i) {
					return keyData;
				}
			}

			return null;
		}
	}
}
