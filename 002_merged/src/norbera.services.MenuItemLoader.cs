namespace norbera.services {
	/// <summary>
	/// The platform's native file access (ServerSerializer.nativeIO).
	/// </summary>
	public interface MenuItemLoader {
		/// <summary>
		/// A folder as a details row shows it (IconSettings' backup folder).
		/// </summary>
		object IncreaseFile(System.IO.DirectoryInfo folder);
	}
}
