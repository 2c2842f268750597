/*
 * Collects a Udid and a time string through two Mono.Options callbacks, then DeployProcess checks
 * them and hands this object to urlInitialized.FreeBitmap. The callbacks only store the raw
 * strings, so the options must be parsed before DeployProcess runs. Subclasses fix Type and
 * override ViewMenu and DisposeFile, which are null here.
 */
using Mono.Options;
using System;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace XamarinComponentManager
{
	class ActivatorSite : ContextSite
	{
		public static string lockMap = MemoryDesigner.PublishResource(7457);

		/// <summary>
		/// Default Time when no time option is given. It is public and static, so LineOptions and
		/// XmlFileSerializer share it, and any change affects them all.
		/// </summary>
		public static int currentId = 10;

		private string rootAddress;
		private string previousWindow;
		private int propStoreDisposed;
		private string activeLog;

		public readonly ToolboxSet childId = new ToolboxSet();

		public ActivatorSite (ConnectionStream progress, FunctionDesigner logs, bool openlog, string type) : base (progress, logs, openlog)
		{
			Type = type;

			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(132542), v => CheckConnection (v) },
				{ MemoryDesigner.PublishResource(132565), MemoryDesigner.PublishResource(132586), v => BuildIcon (v) },
			};

			RebuildPath = options;
		}

		public string Udid { get { return rootAddress; } set { rootAddress = value; } }
		public string TimeString { get { return previousWindow; } set { previousWindow = value; } }
		public int Time { get { return propStoreDisposed; } private set { propStoreDisposed = value; } }

		public override string ViewMenu { get { return null; } }
		public override string DisposeFile => null;

		public string Type { get { return activeLog; } set { activeLog = value; } }

		protected override int DeployProcess ()
		{
			if (Udid == null) {
				userDataHandle.PublishResource.WriteLine (MemoryDesigner.PublishResource(127760));
				RebuildBuilder (userDataHandle.PublishResource, MemoryDesigner.PublishResource(44471));
				return 1;
			}

			// A supplied string goes through FreeCommand; otherwise Time is currentId, which is 10
			// unless changed. A result of 0 stops here and returns 1.
			Time = TimeString != null ? FreeCommand (TimeString) : currentId;
			if (Time == 0)
				return 1;

			return urlInitialized.FreeBitmap (this);
		}

		private void CheckConnection (string udid)
		{
			Udid = udid;
		}

		private void BuildIcon (string n)
		{
			TimeString = n;
		}
	}
}
