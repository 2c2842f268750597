using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Written from its caller (MenuScope&lt;TModel&gt;, the message pages): the message previewer
	/// view that the page's nib loads. It lists the conversations of the messages handed in, each
	/// with its message count, under the data kind's name; the messages of the picked
	/// conversations are the ones selected for export, which DoExtract runs from the extract
	/// button.
	/// </summary>
	[Register ("MessagePreviewerView")]
	public sealed class StubInfo : NSView, NodeStream, DialogEventArgs
	{
		public event Action<bool> currentId = delegate { };
		Action extractAction = delegate { };
		readonly XmlFileCollection rows = new XmlFileCollection (false);
		readonly ConversationDelegate conversations = new ConversationDelegate ();

		public StubInfo (IntPtr handle) : base (handle) { DisableComponent (); }

		[Export ("initWithCoder:")]
		public StubInfo (NSCoder coder) : base (coder) { DisableComponent (); }

		void DisableComponent ()
		{
			conversations.picked += count => exportButton.Enabled = count > 0;
		}

		public object [] AllocateEditor => new object [0];

		public Action DoExtract { set => extractAction = value; }

		public DirectoryFactory NagAttr { get; set; }

		DirectoryFactory DialogEventArgs.sourceAttributes { get => NagAttr; set => NagAttr = value; }

		[Outlet]
		NSTableView conversationsTableView { get; set; }

		[Outlet]
		NSTextField lblTitle { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		/// <summary>
		/// Groups the messages by conversation, most recent conversation first; a cancelled token
		/// stops the reading and leaves the view as it was.
		/// </summary>
		public void UnregisterOutline (IEnumerable<OptionsResolver> messages, string named, CancellationToken token)
		{
			var groups = new List<IGrouping<string, OptionsResolver>> ();
			foreach (var group in messages.GroupBy (message => message.Group ?? message.Actor)) {
				if (token.IsCancellationRequested)
					return;
				groups.Add (group);
			}
			conversations.items = groups.OrderByDescending (group => group.Max (message => message.Date)).ToArray ();
			InvokeOnMainThread (() => {
				lblTitle.StringValue = named;
				exportButton.Enabled = false;
				rows.AddDomain (conversations.items.Length);
				conversationsTableView.DataSource = rows;
				conversationsTableView.Delegate = conversations;
				conversationsTableView.ReloadData ();
			});
		}

		[Action ("Extract:")]
		void Extract (NSObject sender)
		{
			extractAction ();
		}

		sealed class ConversationDelegate : NSTableViewDelegate
		{
			public IGrouping<string, OptionsResolver> [] items = new IGrouping<string, OptionsResolver> [0];
			public event Action<int> picked = delegate { };

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var group = items [(int)row];
				return NSTextField.CreateLabel (string.Format ("{0} ({1})", group.Key, group.Count ()));
			}

			/// <summary>
			/// Selects for export the messages of the picked conversations and no others.
			/// </summary>
			public override void SelectionDidChange (NSNotification notification)
			{
				var rows = new HashSet<int> (((NSTableView)notification.Object).SelectedRows.Select (row => (int)row));
				var count = 0;
				for (var row = 0; row < items.Length; row++)
					foreach (var message in items [row].OfType<norbera.presenter.DataViewModel> ()) {
						message.selected = rows.Contains (row);
						count += message.selected ? 1 : 0;
					}
				picked (count);
			}
		}
	}
}
