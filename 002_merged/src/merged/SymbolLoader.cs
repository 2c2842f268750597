using Foundation;
using AppKit;

namespace merged
{
	[Register ("TabControlDelegate")]
	public sealed class SymbolLoader : NSTabViewDelegate
	{
		private QueueDesigner urlInitialized;
		private QueueDesigner Tabs {
			get { return urlInitialized; }
			set {
				urlInitialized = value;
			}
		}
		public SymbolLoader (QueueDesigner tabs) {
			Tabs = tabs;
		}

		/// <summary>
		/// Every selection is forwarded; Tabs must have been given a value.
		/// </summary>
		public override void DidSelect (NSTabView tabView, NSTabViewItem item) {
			Tabs.JoinCommand (item);
		}
	}
}
