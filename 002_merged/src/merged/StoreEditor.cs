using System.Collections.Generic;
using Mono.Options;
using norbera.services;

namespace merged
{
	/// <summary>
	/// The command that copies files of one device's backup into a folder (the working directory
	/// unless given); it hands itself to ConnectionStream.UncheckQueue.
	/// </summary>
	internal sealed class StoreEditor : ContextSite, ProcessProvider
	{
		private List<string> locations = new List<string> ();
		private string destination;

		public StoreEditor (ConnectionStream progress, FunctionDesigner logs, bool openlog, string workingDirectory) : base (progress, logs, openlog)
		{
			destination = workingDirectory;
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(131547), v => Udid = v },
				{ MemoryDesigner.PublishResource(131114), MemoryDesigner.PublishResource(131143), v => locations.Add (v) },
				{ MemoryDesigner.PublishResource(131638), MemoryDesigner.PublishResource(131651), v => Password = v },
				{ MemoryDesigner.PublishResource(131690), MemoryDesigner.PublishResource(131707), v => AllowIfInProgress = v != null },
				{ MemoryDesigner.PublishResource(131760), MemoryDesigner.PublishResource(131775), v => Pattern = v },
				{ MemoryDesigner.PublishResource(131901), MemoryDesigner.PublishResource(131914), v => destination = v },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16196);
		public override string DisposeFile => MemoryDesigner.PublishResource(131957);

		public string Udid { get; private set; }
		public List<string> DeleteBuilder => locations;
		public string Password { get; private set; }
		public bool AllowIfInProgress { get; private set; }
		public string Pattern { get; private set; }
		public string BuildActivator => destination;

		protected override int DeployProcess ()
		{
			if (!ResolvePane (ref locations) || !DisableGroup (ref destination))
				return 1;
			return urlInitialized.UncheckQueue (this);
		}
	}
}
