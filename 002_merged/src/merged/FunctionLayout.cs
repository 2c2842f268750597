using System;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The presenter of the restrictions PIN recovery sheet (AddinLayout.recoverRestrictionsPinView,
	/// DeviceToken.akx), one of the data views that receive each opened backup: it holds the sheet
	/// and the backup, and its close button (childOutput) closes the sheet.
	/// </summary>
	public sealed class FunctionLayout : BookmarkSite, LineProvider
	{
		private AddinOptions view;
		private CommandType source;

		public void ReduceAssistant(AddinLayout layout, SymbolTable coordinator, Action contactSupport)
		{
			view = layout.recoverRestrictionsPinView;
			view.childOutput += view.ToggleActivator;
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
	}
}
