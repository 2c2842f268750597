using System.Collections.Generic;
using System.Linq;
using Mono.Options;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The command that exports the items of one kind (the tag named by its option) from one
	/// device's backup into a folder (the working directory unless given); it hands itself to
	/// ConnectionStream.UpdateMethod.
	/// </summary>
	internal sealed class AddinStack : ContextSite, AssistantEventArgs
	{
		private List<string> locations = new List<string> ();
		private string destination;
		private string tagName;

		public AddinStack (ConnectionStream progress, FunctionDesigner logs, bool openlog, string workingDirectory) : base (progress, logs, openlog)
		{
			destination = workingDirectory;
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(131547), v => Udid = v },
				{ MemoryDesigner.PublishResource(131114), MemoryDesigner.PublishResource(131143), v => locations.Add (v) },
				{ MemoryDesigner.PublishResource(131638), MemoryDesigner.PublishResource(131651), v => Password = v },
				{ MemoryDesigner.PublishResource(131690), MemoryDesigner.PublishResource(131707), v => AllowIfInProgress = v != null },
				{ MemoryDesigner.PublishResource(131760), MemoryDesigner.PublishResource(131775), v => Pattern = v },
				{ MemoryDesigner.PublishResource(131901), MemoryDesigner.PublishResource(131914), v => destination = v },
				{ MemoryDesigner.PublishResource(131990), MemoryDesigner.PublishResource(132003), v => tagName = v },
				{ MemoryDesigner.PublishResource(132046), MemoryDesigner.PublishResource(132059), v => Force = v != null },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16221);
		public override string DisposeFile => MemoryDesigner.PublishResource(132090);

		public string Udid { get; private set; }
		public List<string> DeleteBuilder => locations;
		public string Password { get; private set; }
		public bool AllowIfInProgress { get; private set; }
		public string Pattern { get; private set; }
		public string BuildActivator => destination;
		public bool Force { get; private set; }
		public DVMTagAttribute Tag { get; private set; }

		protected override int DeployProcess ()
		{
			// The kind is one of the tags the program knows, named as on the command line.
			Tag = NetworkManager.IncreaseFile.FirstOrDefault (tag => tag.Named == tagName);
			if (Tag == null) {
				userDataHandle.PublishResource.WriteLine (MemoryDesigner.PublishResource(132123) + tagName);
				return 1;
			}
			if (!ResolvePane (ref locations) || !DisableGroup (ref destination))
				return 1;
			return urlInitialized.UpdateMethod (this);
		}
	}
}
