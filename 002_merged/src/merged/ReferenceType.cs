using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Options;

namespace merged
{
	/// <summary>
	/// The command that lists the files of one device's backup; it hands itself to
	/// ConnectionStream.LoadActivity. JoinCommand makes one path segment safe to write.
	/// </summary>
	internal sealed class ReferenceType : ContextSite, GroupQueue
	{
		private List<string> locations = new List<string> ();

		public ReferenceType (ConnectionStream progress, FunctionDesigner logs, bool openlog) : base (progress, logs, openlog)
		{
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(131547), v => Udid = v },
				{ MemoryDesigner.PublishResource(131114), MemoryDesigner.PublishResource(131143), v => locations.Add (v) },
				{ MemoryDesigner.PublishResource(131638), MemoryDesigner.PublishResource(131651), v => Password = v },
				{ MemoryDesigner.PublishResource(131690), MemoryDesigner.PublishResource(131707), v => AllowIfInProgress = v != null },
				{ MemoryDesigner.PublishResource(131760), MemoryDesigner.PublishResource(131775), v => Pattern = v },
				{ MemoryDesigner.PublishResource(131822), MemoryDesigner.PublishResource(131835), v => LongListingFormat = v != null },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16155);
		public override string DisposeFile => MemoryDesigner.PublishResource(131868);

		public string Udid { get; private set; }
		public List<string> DeleteBuilder => locations;
		public string Password { get; private set; }
		public bool AllowIfInProgress { get; private set; }
		public string Pattern { get; private set; }
		public bool LongListingFormat { get; private set; }

		protected override int DeployProcess ()
		{
			if (!ResolvePane (ref locations))
				return 1;
			return urlInitialized.LoadActivity (this);
		}

		/// <summary>
		/// Replaces the characters a file name may not hold with '_'.
		/// </summary>
		public static string JoinCommand (string segment)
		{
			return string.Concat (segment.Select (c => Path.GetInvalidFileNameChars ().Contains (c) ? '_' : c));
		}
	}
}
