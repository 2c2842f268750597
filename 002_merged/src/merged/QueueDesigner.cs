using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Written from its callers (XmlFileStream, SymbolLoader): a tab view that raises urlInitialized
	/// with each tab its delegate SymbolLoader reports selected.
	/// </summary>
	public sealed class QueueDesigner : NSTabView
	{
		public event Action<NSTabViewItem> urlInitialized = delegate { };

		public QueueDesigner (IntPtr handle) : base (handle) { Delegate = new SymbolLoader (this); }

		[Export ("initWithCoder:")]
		public QueueDesigner (NSCoder coder) : base (coder) { Delegate = new SymbolLoader (this); }

		public void JoinCommand (NSTabViewItem item)
		{
			urlInitialized (item);
		}
	}
}
