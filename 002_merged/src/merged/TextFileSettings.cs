namespace merged
{
	/// <summary>
	/// The options of the command-line command that lists backups: one device's, or all of them.
	/// </summary>
	public interface TextFileSettings : ProjectResolver
	{
		bool All { get; }
	}
}
