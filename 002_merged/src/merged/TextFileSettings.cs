namespace merged
{
	/// <summary>
	/// The options of the backup info command as MethodEditor.UncheckEditor reads them: one
	/// device or backup by Udid or paths, or All of them.
	/// </summary>
	internal interface TextFileSettings : norbera.services.ProjectResolver
	{
		bool All { get; }
	}
}
