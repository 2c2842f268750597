using System;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The presenter of the USB backup window (AddinLayout.usbBackupView, DeviceToken.stubStream),
	/// one of the data views that receive each opened backup: it holds the window and the backup;
	/// its cancel button (childOutput) ends the window's progress and enables its controls again.
	/// </summary>
	public sealed class StubStream : BookmarkSite, LineProvider
	{
		private XmlFileEditor view;
		private CommandType source;

		public void ReduceAssistant(AddinLayout layout, SymbolTable coordinator, Action contactSupport)
		{
			view = layout.usbBackupView;
			view.childOutput += Cancel;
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

		private void Cancel()
		{
			view.ReplacePartition(true);
			view.JoinWindow(true);
		}
	}
}
