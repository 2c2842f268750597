/*
 * Collects a Udid, a flag and a time string through Mono.Options callbacks, then DeployProcess
 * checks them, sets ConnectionType and passes this object to urlInitialized.NavigateDisk. Unlike
 * its siblings, the flag lets it run without a Udid. Time also has a public setter, though
 * DeployProcess overwrites it.
 */
using Mono.Options;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace XamarinComponentManager
{
	sealed class XmlFileSerializer : ContextSite
	{
		private string rootAddress;
		private bool firstHandler;
		private bool lineSet;
		private string previousWindow;
		private int propStoreDisposed;
		private DiskStack pathCollection;

		public readonly ToolboxSet childId = new ToolboxSet ();
		/// <summary>
		/// Set only by the flag option. ShowEditor ignores the option's value, so giving the option
		/// at all turns it on.
		/// </summary>
		public bool lastContainer = false;

		public XmlFileSerializer (ConnectionStream progress, FunctionDesigner logs, bool openlog) : base (progress, logs, openlog)
		{
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(132542), v => AttachFile (v) },
				{ MemoryDesigner.PublishResource(131570), MemoryDesigner.PublishResource(132996), v => ShowEditor (v) },
				{ MemoryDesigner.PublishResource(132565), MemoryDesigner.PublishResource(132586), v => EnableMenuItem (v) },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16429);
		public override string DisposeFile => MemoryDesigner.PublishResource(132846);

		public string Udid { get { return rootAddress; }  set { rootAddress = value; } }
		public bool Wifi { get { return firstHandler; } set { firstHandler = value; } }
		public bool Usb { get { return lineSet; } set { lineSet = value; } }
		public string TimeString { get { return previousWindow; } set { previousWindow = value; } }
		public int Time { get { return propStoreDisposed; } set { propStoreDisposed = value; } }
		public DiskStack ConnectionType { get { return pathCollection; } set { pathCollection = value; } }

		protected override int DeployProcess ()
		{
			// A missing Udid is an error only when the flag was not given; with the flag,
			// execution continues with Udid still null.
			if (Udid == null) {
				if (!lastContainer) {
					userDataHandle.PublishResource.WriteLine (MemoryDesigner.PublishResource(132915));
					RebuildBuilder (userDataHandle.PublishResource, MemoryDesigner.PublishResource(44471));
					return 1;
				}
			}

			// Time comes from FreeCommand or from ActivatorSite.currentId, and a result of 0
			// returns 1.
			Time = TimeString != null ? FreeCommand (TimeString) : ActivatorSite.currentId;
			if (Time == 0)
				return 1;

			ConnectionType = DiskStack.userDataHandle;
			return urlInitialized.NavigateDisk (this);
		}

		private void AttachFile (string udid)
		{
			Udid = udid;
		}

		private void ShowEditor (string v)
		{
			lastContainer = true;
		}

		private void EnableMenuItem (string n)
		{
			TimeString = n;
		}
	}
}
