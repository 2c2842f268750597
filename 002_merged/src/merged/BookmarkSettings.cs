using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Written from its implementer (DockingPaneScope, the iCloud download source) and its caller
	/// (ProcessSettings): a source of JSON records by path, of its files by path and of the record
	/// readers per data tag.
	/// </summary>
	public interface BookmarkSettings
	{
		Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> UnregisterStore { get; }

		IEnumerable<JObject> ReduceProcess(string path, bool ignoreFilter, CancellationToken cancellationToken);

		IconService Sort(string path);
	}
}
