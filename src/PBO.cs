using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace ZENTAVIO {
	/// <summary>
	/// Contains functions and methods to process PBO files.
	/// </summary>
	public class PBO : ZENTAVIOBinaryFile {

		private PBO_Entry headerEntry;
		private LinkedList<PBO_Entry> entries;

		private string prefix;
		private string encryption;

		private LinkedList<string> metaData;

		private uint dataPos;


		/// <summary>
		/// Initializes a new instance of the <see cref="PBO"/>. Reads the PBO
		/// file specified by the given file path.
		/// </summary>
		/// <param name="fileName">The file path of the PBO file to open from.</param>
		public PBO(string fileName) {
			// The whole file is loaded first so the reader works over a MemoryStream;
			// publiclyVisible is true, so GetBuffer can be used on that stream.
			var filedata = System.IO.File.ReadAllBytes(fileName);

			var input = new ZENTAVIOBinaryReader(new MemoryStream(filedata, 0, filedata.Length, false, true));

			this.read(input);

			input.Close();
		}


		#region IBIS_File Members

		/// <summary>
		/// Reads the file into internal structures.
		/// </summary>
		/// <param name="input">A binary reader for the ZENTAVIO file.</param>
		public void read(ZENTAVIOBinaryReader input) {
			long start = input.Position;
			this.headerEntry = new PBO_Entry();
			this.headerEntry.read(input);
			 
			// Ensure the first header is a product header
			if (this.headerEntry.packingMethod == 0x56657273) {
				this.metaData = new LinkedList<string>();

				string name;
				// Product header properties are pairs of zero-terminated strings, and an empty key
				// ends the list. Unknown keys go into metaData as key then value, so it always
				// holds an even number of strings.
				while ((name = input.readAsciiz()) != "") {
					if (name == "prefix") {
						this.prefix = input.readAsciiz();
					} else if (name == "encryption") {
						this.encryption = input.readAsciiz();
					} else {
						this.metaData.AddLast(name);
						this.metaData.AddLast(input.readAsciiz());
					}
				}
			} else {
				// Not a product header: it is the first file entry, read again below.
				input.Position = start;
			}

			// Read the entry headers
			this.entries = new LinkedList<PBO_Entry>();

			// encryption is set only when the product header supplied it. Without a product
			// header, or without that key, the entries are read in plain form.
			if (this.encryption == "vbs2") {
				// Read the signature check bytes
				uint checkSigLength = input.ReadUInt32();
				// Only the size is used, to step over the check block; the first value is read
				// just to move past it.
				uint checkSigSize = input.ReadUInt32();
				input.Position += checkSigSize;

				// Remember where the data section begins
				this.dataPos = (uint)input.Position;

				// Get the decryptor that is used to unencrypt the header structure
				byte[] key = new byte[16]; // header key placeholder
				byte[] iv = input.ReadBytes(16);

				var decryptor = Aes.Create().CreateDecryptor(key, iv);
				var decryptorStream = new CryptoStream(input.BaseStream, decryptor, CryptoStreamMode.Read);

				var decryptorReader = new BinaryReader(decryptorStream);

				// Decrypt the header structures
				PBO_Entry entry;
				// Entries are read until one has an empty name. That terminating entry is also
				// added, so entries always holds at least one item.
				do {
					entry = new PBO_Entry();

					entry.fileName = ZENTAVIOBinaryReader.readAsciiz(decryptorStream);

					entry.packingMethod = decryptorReader.ReadUInt32();
					entry.originalSize = decryptorReader.ReadUInt32();
					entry.reserved = decryptorReader.ReadUInt32();
					entry.timeStamp = decryptorReader.ReadUInt32();
					entry.dataSize = decryptorReader.ReadUInt32();

					this.entries.AddLast(entry);
				} while (entry.fileName != "");

				// Returning here keeps the dataPos value taken above; the assignment after the
				// else branch only applies to plain archives.
				decryptorStream.Close();
				return;

			} else {
				PBO_Entry entry;
				// Same terminator rule as above: the entry with the empty name is stored as the
				// last item.
				do {
					entry = new PBO_Entry();
					entry.read(input);
					this.entries.AddLast(entry);
				} while (entry.fileName != "");
			}

			// Remember where the data is
			this.dataPos = (uint)input.Position;
		}

		#endregion
	}
}
