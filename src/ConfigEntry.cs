namespace ZENTAVIO {
	/// <summary>
	/// Represents a building block structure of a configuration file. Equivelant to an entry.
	/// </summary>
	/// <seealso cref="ZENTAVIO.ConfigClass"/>
	public class ConfigEntry {
		/// <summary>
		/// Tells which kind of entry this is; the base type holds nothing else.
		/// </summary>
		public ConfigEntryType entryType;
	}
}
