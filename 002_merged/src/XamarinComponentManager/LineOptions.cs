/*
 * Works like ActivatorSite but adds a third option for BackupPath. The constructor's callbacks
 * store a Udid, a time string and a backup path. DeployProcess then checks the Udid and time,
 * forces connectionType and Type to fixed values and passes this object to
 * urlInitialized.FreeDevice. The options must be parsed before DeployProcess runs, since it reads
 * what the callbacks stored.
 */
using Mono.Options;
using System;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace XamarinComponentManager
{
	sealed class LineOptions : ContextSite
	{
		private string rootAddress;
		private bool firstHandler;
		private bool lineSet;
		private string previousWindow;
		private string dataAvailable;
		private int propStoreDisposed;
		private string activeLog;
		private DiskStack containerCollection;

		public readonly ToolboxSet childId = new ToolboxSet ();

		public LineOptions (ConnectionStream progress, FunctionDesigner logs, bool openlog) : base (progress, logs, openlog)
		{
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(132542), v => InsertPartition (v) },
				{ MemoryDesigner.PublishResource(132565), MemoryDesigner.PublishResource(133118), v => DisableDomain (v) },
				{ MemoryDesigner.PublishResource(133213),  MemoryDesigner.PublishResource(133228), v => RegisterVector (v) },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16021);
		public override string DisposeFile => MemoryDesigner.PublishResource(133067);

		public string Udid { get { return rootAddress; }  set { rootAddress = value; } }
		public bool Wifi { get { return firstHandler; } set { firstHandler = value; } }
		public bool Usb { get { return lineSet; } set { lineSet = value; } }
		public string TimeString { get { return previousWindow; } set { previousWindow = value; } }
		public string BackupPath { get { return dataAvailable; } set { dataAvailable = value; } }
		public int Time { get { return propStoreDisposed; } private set { propStoreDisposed = value; } }
		public string Type { get { return activeLog; } set { activeLog = value; } }
		public DiskStack connectionType { get { return containerCollection; } set { containerCollection = value; } }

		protected override int DeployProcess ()
		{
			// Without a Udid nothing runs: a message is written, RebuildBuilder is called on the
			// same writer, and 1 is returned.
			if (Udid == null) {
				userDataHandle.PublishResource.WriteLine (MemoryDesigner.PublishResource(127760));
				RebuildBuilder (userDataHandle.PublishResource, MemoryDesigner.PublishResource(44471));
				return 1;
			}

			// Time defaults to ActivatorSite.currentId when no time option was parsed. If the
			// result is 0, whether from FreeCommand or from a zeroed currentId, 1 is returned.
			Time = TimeString != null ? FreeCommand (TimeString) : ActivatorSite.currentId;
			if (Time == 0)
				return 1;

			// These assignments overwrite any earlier value, so callers cannot choose
			// connectionType or Type for this command.
			connectionType = DiskStack.userDataHandle;
			Type = MemoryDesigner.PublishResource(16034);

			return urlInitialized.FreeDevice (this);
		}

		private void InsertPartition (string udid)
		{
			Udid = udid;
		}

		private void DisableDomain (string n)
		{
			TimeString = n;
		}

		private void RegisterVector (string p)
		{
			BackupPath = p;
		}
	}
}
