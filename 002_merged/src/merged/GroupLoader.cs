using System.Collections.Generic;
using Mono.Options;

namespace merged
{
	/// <summary>
	/// The command that lists the devices that have backups; it hands itself to
	/// ConnectionStream.AddDomain.
	/// </summary>
	internal sealed class GroupLoader : ContextSite
	{
		private List<string> locations = new List<string> ();

		public GroupLoader (ConnectionStream progress, FunctionDesigner logs, bool openlog) : base (progress, logs, openlog)
		{
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131114), MemoryDesigner.PublishResource(131143), v => locations.Add (v) },
				{ MemoryDesigner.PublishResource(132156), MemoryDesigner.PublishResource(132171), v => IncludeFullPath = v != null },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16106);
		public override string DisposeFile => MemoryDesigner.PublishResource(132204);

		public List<string> DeleteBuilder => locations;
		public bool IncludeFullPath { get; private set; }

		protected override int DeployProcess ()
		{
			if (!ResolvePane (ref locations))
				return 1;
			return urlInitialized.AddDomain (this);
		}
	}
}
