namespace merged
{
	/// <summary>
	/// A page that shows the items of one kind of data (the message, contact, call... pages): the
	/// session's page shows it or hides it, and picks it by the data tag it serves.
	/// </summary>
	public interface SolutionHelper : norbera.services.TemplateDictionary
	{
		void RebuildPage (bool show, DialogSite session);
	}
}
