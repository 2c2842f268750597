using System.IO;

namespace merged
{
	/// <summary>
	/// Opens a stream when it is first asked for.
	/// </summary>
	public delegate Stream ProjectStack ();
}
