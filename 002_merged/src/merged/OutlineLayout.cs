/*
 * A table delegate that holds the row items set through SplitCommand(IEnumerable) and, for each
 * row, hands that row's item to the subclass to build its view. It also offers helpers that reuse
 * a cell from the table by identifier or create a new one.
 */
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using BreakpadClientSharp;

namespace merged
{
	public abstract class OutlineLayout<A> : NSTableViewDelegate
	{
        protected IEnumerable<A> cuu;

        protected OutlineLayout() { }

        /// <summary>
        /// Rows map to items by position, so the items must be set before the table asks for views
        /// and row must be less than their count. ElementAt walks the sequence from the start when
        /// it is not a list.
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return ResolveTextFile( tableView, tableColumn,  row, cuu.ElementAt((int)row));
        }

        protected abstract NSView ResolveTextFile(NSTableView tableView, NSTableColumn tableColumn, nint row,A item);

        public void SplitCommand(IEnumerable<A> items)
        {
            cuu = items;
        }

        /// <summary>
        /// A reused view is found by viewIdentifier, but a newly created one gets deviceName as its
        /// Identifier. The image is chosen by the disabled flag from two names resolved through
        /// MenuScope.
        /// </summary>
        protected NSImageView SplitCommand(NSTableView outlineView, string viewIdentifier, bool disabled, string deviceName)
        {
            NSImageView nSImageView = (NSImageView)outlineView.MakeView(viewIdentifier, this);
            if (nSImageView == null)
            {
                nSImageView = new NSImageView
                {
                    Identifier = deviceName
                };
            }
            NSImage image = null;
            if (disabled)
            {
                image = NSImage.ImageNamed(MenuScope.ResolveTextFile(114913));
            }
            else
            {
                image = NSImage.ImageNamed(MenuScope.ResolveTextFile(114922));
            }
            nSImageView.Image = image;
            return nSImageView;
        }

        /// <summary>
        /// A newly created cell is a borderless, read-only, non-selectable label with a fully
        /// transparent background.
        /// </summary>
        protected NSTextField SplitCommand(NSTableView outlineView, string viewIdentifier)
        {
            NSTextField nSTextField = (NSTextField)outlineView.MakeView(viewIdentifier, this);
            if (nSTextField == null)
            {
                nSTextField = new NSTextField
                {
                    Identifier = viewIdentifier,
                    Bordered = false,
                    Selectable = false,
                    Editable = false,
                    BackgroundColor = NSColor.FromRgba(0, 0, 0, 0)
                };
            }
            return nSTextField;
        }
    }
}
