namespace merged
{
	/// <summary>
	/// A page that shows the items of one kind of data (the message, contact, call... pages): the
	/// session's page picks it by the data tag it serves, hands it its host (nativeShowOverride),
	/// shows or hides it and sends it the extraction command.
	/// </summary>
	public interface SolutionHelper : XmlFileSet
	{
		IconHelper nativeShowOverride { set; }

		void RebuildPage (bool show, DialogSite session);
	}
}
