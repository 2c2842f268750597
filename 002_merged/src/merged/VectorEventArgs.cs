/*
 * Table view delegate base that builds each row's cell from an item sequence set by JoinSelection,
 * leaving cell creation to AttachClient. Its helpers reuse cells by identifier through MakeView
 * and create new ones only when none is available.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using norbera.presenter;

namespace merged
{
	public abstract class VectorEventArgs<A> : NSTableViewDelegate
	{
		protected System.Collections.Generic.IEnumerable<A> rootAddress;

		/// <summary>
		/// ElementAt walks a non-indexed sequence from its start for each row and throws if
		/// JoinSelection has not set rootAddress.
		/// </summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => AttachClient(tableView, tableColumn, row, rootAddress.ElementAt((int)row));

		public void JoinSelection(System.Collections.Generic.IEnumerable<A> items) => rootAddress = items;

		protected abstract NSView AttachClient(NSTableView tableView, NSTableColumn tableColumn, nint row, A item);

		protected NSImageView CloseConfig(NSTableView tableView, string identifier, bool enabled, string newIdentifier)
		{
			NSImageView imageView = (NSImageView)tableView.MakeView(identifier, this);
			if (imageView == null)
			{
				imageView = new NSImageView();
				// A newly created image view gets newIdentifier, which can differ from the
				// identifier used for the reuse lookup.
				imageView.Identifier = newIdentifier;
			}
			NSImage image = null;
			if (enabled) image = NSImage.ImageNamed(MemoryDesigner.PublishResource(146659));
			else image = NSImage.ImageNamed(MemoryDesigner.PublishResource(146668));
			imageView.Image = image;
			return imageView;
		}

		protected NSTextField UpdateFunction(NSTableView tableView, string identifier)
		{
			NSTextField field = (NSTextField)tableView.MakeView(identifier, this);
			if (field == null)
			{
				field = new NSTextField();
				field.Identifier = identifier;
				field.Bordered = false;
				field.Selectable = false;
				field.Editable = false;
				// A fully transparent background lets the label show the row behind it.
				field.BackgroundColor = NSColor.FromRgba(0, 0, 0, 0);
			}
			field.TextColor = NSColor.ControlText;
			return field;
		}
	}
}
