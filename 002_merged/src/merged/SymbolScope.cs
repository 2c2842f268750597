namespace merged
{
	/// <summary>
	/// The view that asks for access to the backups folder.
	/// </summary>
	public interface SymbolScope
	{
		/// <summary>
		/// True only when reading the backups folder is denied; the view then asks the user for
		/// access.
		/// </summary>
		bool DetachConnection ();
	}
}
