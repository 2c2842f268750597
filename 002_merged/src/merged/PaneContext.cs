using Mono.Options;
using XamarinComponentManager;

namespace merged
{
	/// <summary>
	/// The command that watches for devices until the timeout and prints each one seen; it hands
	/// itself to ConnectionStream.DisposePackage.
	/// </summary>
	internal sealed class PaneContext : ContextSite
	{
		private string timeString;

		public readonly ToolboxSet childId = new ToolboxSet ();

		public PaneContext (ConnectionStream progress, FunctionDesigner logs, bool openlog) : base (progress, logs, openlog)
		{
			var options = new OptionSet {
				{ MemoryDesigner.PublishResource(132565), MemoryDesigner.PublishResource(131612), v => timeString = v },
			};

			RebuildPath = options;
		}

		public override string ViewMenu => MemoryDesigner.PublishResource(16047);
		public override string DisposeFile => MemoryDesigner.PublishResource(131599);

		public int Time { get; private set; }
		public DiskStack connectionType { get; private set; }

		protected override int DeployProcess ()
		{
			Time = timeString != null ? FreeCommand (timeString) : ActivatorSite.currentId;
			if (Time == 0)
				return 1;

			connectionType = DiskStack.userDataHandle;
			return urlInitialized.DisposePackage (this);
		}
	}
}
