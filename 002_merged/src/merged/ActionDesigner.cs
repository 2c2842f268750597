using System;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The presenter of the view that turns on a device's ECG data (AddinLayout.enableECGView,
	/// DeviceToken.akw), one of the data views that receive each opened backup. The health data is
	/// only in an encrypted backup, so the view's enable button asks for a backup password through
	/// the password dialog's presenter (StoreTable.AllocateDisk, handed in); its other button closes
	/// the view.
	/// </summary>
	public sealed class ActionDesigner : BookmarkSite, LineProvider
	{
		private readonly Action<string, Action<string>, bool> requestPassword;
		private ResourceManager view;
		private CommandType source;

		public ActionDesigner(Action<string, Action<string>, bool> requestPassword)
		{
			this.requestPassword = requestPassword;
		}

		public void ReduceAssistant(AddinLayout layout, SymbolTable coordinator, Action contactSupport)
		{
			view = layout.enableECGView;
			view.BuildDisk += Enable;
			view.RemoveDomain += view.ExitDockingPane;
		}

		public void RemoveDomain(CommandType source, CancellationToken token)
		{
			this.source = source;
		}

		public bool BuildDisk(DVMTagAttribute tag)
		{
			return false;
		}

		public string ToggleRegistry
		{
			get { return ""; }
		}

		/// <summary>
		/// The dialog hands back the password that was set, or null when it was closed: only a set
		/// password closes this view.
		/// </summary>
		private void Enable()
		{
			requestPassword(source?.sourceName, password =>
			{
				if (password != null)
					view.ExitDockingPane();
			}, false);
		}
	}
}
