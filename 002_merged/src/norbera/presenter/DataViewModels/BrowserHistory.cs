using System;
using merged;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// One visited page of the browser's history (written from its callers): when it was visited,
	/// and its title and address (Url.urlInitialized, Url.userDataHandle).
	/// </summary>
	[DVMTag("history item", "history items", "browser history")]
	public class BrowserHistory : DataViewModel
	{
		public BrowserHistory (DateTime visitDateTime, DirectoryContext url)
		{
			VisitDateTime = visitDateTime;
			Url = url;
		}

		public DateTime VisitDateTime { get; }
		public DirectoryContext Url { get; }
	}
}
