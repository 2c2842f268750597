using System;

namespace merged
{
	/// <summary>
	/// Creates an account from e-mail and password; the callback gets whether it was created.
	/// (Moved here from merged/FileQueue.cs, which is left out.)
	/// </summary>
	public delegate void XmlFileTree (string email, string pass, Action<bool> returnCallback);
}
