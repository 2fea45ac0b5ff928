namespace Keplerth {
	/// <summary>
	/// The server's data manager. Program.cs creates one at start; it keeps itself in instance
	/// so that the rest of the server can reach it.
	/// </summary>
	public class DataMgr {
		public static DataMgr instance;

		public DataMgr() {
			instance = this;
		}
	}
}
