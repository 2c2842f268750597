namespace merged
{
	/// <summary>
	/// Loads an image's bytes when they are first asked for.
	/// </summary>
	public delegate byte[] WindowStack ();
}
