using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (SelectionInvoker, the contacts page): the contacts preview view
	/// that the page's nib loads. It lists the contacts handed in by category (SymbolInvoker),
	/// narrows them by the search text, and shows the picked contact's name or a message for
	/// several or none.
	/// </summary>
	[Register ("ContactsPreviewView")]
	public sealed class ContactsPreviewView : LineLayout<ContactsPreviewView, Contact, Contact>, VectorType<Contact>
	{
		readonly SymbolInvoker contacts = new SymbolInvoker ();
		readonly XmlFileCollection categoryRows = new XmlFileCollection (false);
		readonly XmlFileCollection contactRows = new XmlFileCollection (false);
		readonly RowDelegate categoryList = new RowDelegate ();
		readonly RowDelegate contactList = new RowDelegate ();

		public ContactsPreviewView ()
		{
			DisableComponent ();
		}

		public ContactsPreviewView (IntPtr handle) : base (handle)
		{
			DisableComponent ();
		}

		[Export ("initWithCoder:")]
		public ContactsPreviewView (NSCoder coder) : base (coder)
		{
			DisableComponent ();
		}

		void DisableComponent ()
		{
			categoryList.selected += rows => {
				contacts.UncheckPlugin (searchTextBox.StringValue, rows.Select (row => contacts.Categories [row]).FirstOrDefault ());
				ReloadContacts ();
			};
			contactList.selected += rows => {
				var picked = rows.Select (row => contacts.Items [row].Source).ToArray ();
				PublishIcon (picked.Length, picked);
			};
		}

		[Outlet]
		NSTableView categoriesTableView { get; set; }

		[Outlet]
		NSTableView contactsTableView { get; set; }

		[Outlet]
		NSTextField detailsLabel { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		[Outlet]
		NSTextField multiselectionLabel { get; set; }

		[Outlet]
		NSSearchField searchTextBox { get; set; }

		protected override bool SaveDeployment => false;

		protected override string LoadComponent => string.Empty;

		protected override string SaveDisk => string.Empty;

		protected override void ResolveImage (IList<Contact> a)
		{
			contacts.UncheckPlugin (a);
			InvokeOnMainThread (ReloadCategories);
		}

		protected override void JoinDrive (IList<Contact> a)
		{
			// Every contact handed in starts selected for export.
			a.ToList ().ForEach (x => x.selected = true);
		}

		protected override void DeleteDomain (IEnumerable<Contact> a)
		{
		}

		protected override void EditOutline (Contact a)
		{
			InvokeOnMainThread (() => detailsLabel.StringValue = DiskManager.SplitCommand (a));
		}

		protected override void OpenContext ()
		{
			searchTextBox.StringValue = string.Empty;
		}

		protected override void PublishDisk (bool a, string b, int d)
		{
			multiselectionLabel.Hidden = a;
			multiselectionLabel.StringValue = b;
			detailsLabel.Hidden = !a;
			exportButton.Enabled = d > 0;
		}

		void ReloadCategories ()
		{
			categoryList.titles = contacts.Categories.Select (category => category.Title).ToArray ();
			categoryRows.AddDomain (categoryList.titles.Length);
			categoriesTableView.DataSource = categoryRows;
			categoriesTableView.Delegate = categoryList;
			categoriesTableView.ReloadData ();
			ReloadContacts ();
		}

		void ReloadContacts ()
		{
			contactList.titles = contacts.Items.Select (contact => contact.Title).ToArray ();
			contactRows.AddDomain (contactList.titles.Length);
			contactsTableView.DataSource = contactRows;
			contactsTableView.Delegate = contactList;
			contactsTableView.ReloadData ();
		}

		[Action ("Extract:")]
		void Extract (NSButton a)
		{
			DoExtract.Invoke ();
		}

		[Action ("searchTextBoxAction:")]
		void Search (NSObject a)
		{
			contacts.UncheckPlugin (searchTextBox.StringValue, contacts.Categories.FirstOrDefault ());
			ReloadContacts ();
		}

		sealed class RowDelegate : NSTableViewDelegate
		{
			public string [] titles = new string [0];
			public event Action<int []> selected = delegate { };

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				return NSTextField.CreateLabel (titles [(int)row]);
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				var table = (NSTableView)notification.Object;
				selected (table.SelectedRows.Select (row => (int)row).ToArray ());
			}
		}
	}
}
