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
	/// with its message count, under the data kind's name, and runs DoExtract from its extract
	/// button.
	/// </summary>
	[Register ("MessagePreviewerView")]
	public sealed class StubInfo : NSView, NodeStream, DialogEventArgs
	{
		public event Action<bool> currentId = delegate { };
		Action extractAction = delegate { };
		readonly XmlFileCollection rows = new XmlFileCollection (false);
		readonly ConversationDelegate conversations = new ConversationDelegate ();

		public StubInfo (IntPtr handle) : base (handle) { }

		[Export ("initWithCoder:")]
		public StubInfo (NSCoder coder) : base (coder) { }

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
				exportButton.Enabled = conversations.items.Length > 0;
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

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var group = items [(int)row];
				return NSTextField.CreateLabel (string.Format ("{0} ({1})", group.Key, group.Count ()));
			}
		}
	}
}
