using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// A source of downloadable records (XnatExcelImport's DockingPaneScope): the item kinds it
	/// lists, the JSON records under a path, and the file at a path.
	/// </summary>
	public interface BookmarkSettings
	{
		Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> UnregisterStore { get; }

		IEnumerable<JObject> ReduceProcess(string path, bool ignoreFilter, CancellationToken cancellationToken);

		IconService Sort(string path);
	}
}
