/*
 * Table row view that never draws a selection highlight, whatever is assigned.
 */
using AppKit;
using Foundation;

namespace merged
{
	public sealed class QueueHelper : NSTableRowView
	{
		public QueueHelper()
		{
		}

		public override NSTableViewSelectionHighlightStyle SelectionHighlightStyle
		{
			get
			{
				return NSTableViewSelectionHighlightStyle.None;
			}
			// The setter discards the value, so the style stays None.
			set
			{
			}
		}
	}
}
