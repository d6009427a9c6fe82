namespace ZENTAVIO {
	/// <summary>
	/// Represents a building block structure of a binarised configuration file.
	/// Equivelant to an entry.
	/// </summary>
	/// <seealso cref="ZENTAVIO.raP_Class"/>
	public class raP_Entry {
		/// <summary>
		/// Derived entries are told apart by this value.
		/// </summary>
		public ConfigEntryType entryType;
	}


	/// <summary>
	/// Represents a class within a binarised configuration file, holding its own
	/// entries and the name of the class it inherits from.
	/// </summary>
	public class raP_Class : raP_Entry {
		public string className;
		public raP_Entry[] entries;
		public string inheritedFrom;
		public raP_Class nextClass;
	}


	/// <summary>
	/// Represents a named attribute within a binarised configuration file.
	/// </summary>
	public class raP_Attribute : raP_Entry {
		public string attributeName;
		/// <summary>
		/// Holds the attribute's value; attributeName is the key.
		/// </summary>
		public raP_Value value;
	}


	/// <summary>
	/// The value of a raP_Attribute; nothing reads its parts yet.
	/// </summary>
	public class raP_Value {
	}
}
