namespace ZENTAVIO {
	/// <summary>
	/// Represents a TERRAIN object set, OPRW as defined by OFP.
	/// </summary>
	public abstract class OPRW_OFP : OPRW {
	}
}
