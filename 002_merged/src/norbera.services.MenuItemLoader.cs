namespace norbera.services {
	/// <summary>
	/// The platform's native file access (ServerSerializer.nativeIO); no caller uses a member of it.
	/// </summary>
	public interface MenuItemLoader {
	}
}
