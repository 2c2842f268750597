using System;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (ConfigEventArgs.JoinCommand): the contacts page, a preview
	/// controller like the calls and notes pages, on the contacts preview view.
	/// </summary>
	[Register ("ContactsPreviewViewController")]
	public sealed class SelectionInvoker : OutlineEventArgs<ContactsPreviewView, Contact>
	{
		public SelectionInvoker (IntPtr handle) : base (handle) { }

		[Export ("initWithCoder:")]
		public SelectionInvoker (NSCoder coder) : base (coder) { }

		public SelectionInvoker () : base ("ContactsPreviewViewController") { }

		public ContactsPreviewView SearchCommand {
			get { return (ContactsPreviewView) View; }
		}

		protected override ContactsPreviewView ExitRegistry ()
		{
			return SearchCommand;
		}
	}
}
