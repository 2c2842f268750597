namespace merged
{
	/// <summary>
	/// The commands that the command-line options run: each option set hands itself to the
	/// matching method, which returns the exit code. DeleteBitmap resolves a path given on the
	/// command line against the working directory.
	/// </summary>
	internal interface ConnectionStream
	{
		string DeleteBitmap(string path);

		int UncheckEditor(TextFileSettings commandLineOptions);

		int AddDomain(GroupLoader commandLineOptions);

		int LoadActivity(GroupQueue commandLineOptions);

		int UncheckQueue(norbera.services.ProcessProvider commandLineOptions);

		int UpdateMethod(AssistantEventArgs commandLineOptions);

		int DisposePackage(PaneContext commandLineOptions);

		int NavigateDisk(XamarinComponentManager.XmlFileSerializer commandLineOptions);

		int FreeDevice(XamarinComponentManager.LineOptions commandLineOptions);

		int FreeBitmap(XamarinComponentManager.ActivatorSite commandLineOptions);
	}
}
