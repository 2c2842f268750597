/*
 * Serves as a table-view delegate base that builds one cell view per row from an element of a
 * bound sequence. The public ConnectLine stores the sequence, and GetViewForItem picks the element
 * at the row's position and hands it to the subclass's FormatMenuItem. Two protected ConnectLine
 * overloads reuse a view from the table or make a new one: one returns an image view showing one
 * of two named system images, and the other returns a read-only, borderless label. The sequence
 * must be bound before the table asks for views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace merged
{
    public abstract class FileList<A> : NSTableViewDelegate
    {
        #region Fields

        /// <summary>
        /// Bound elements; ElementAt re-walks this sequence on each cell request unless it
        /// implements IList.
        /// </summary>
        protected IEnumerable<A> dmr;

        #endregion

        #region Obsolete

        protected abstract NSView FormatMenuItem (NSTableView tableView, NSTableColumn tableColumn, nint row, A element);

        public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The row becomes a position in dmr, so a row past the end makes ElementAt throw; the
            // table's row count must match the sequence length.
            return FormatMenuItem (tableView, tableColumn, row, dmr.ElementAt ((int) row));
        }

        #endregion

        #region Impl

        public void ConnectLine (IEnumerable<A> elements)
        {
            dmr = elements;
        }

        #endregion

        #region Device

        protected NSImageView ConnectLine (NSTableView tableView, string tableColumnIdentifier, bool isReversed, string viewIdentifier)
        {
            var imageView = tableView.MakeView (tableColumnIdentifier, this) as NSImageView;
            if (imageView == null) {
                imageView = new NSImageView ();
                imageView.Identifier = viewIdentifier;
            }

            NSImage image = null;
            if (isReversed)
                image = NSImage.ImageNamed ("NSEnter");
            else
                image = NSImage.ImageNamed ("NSActionTemplate");

            imageView.Image = image;

            return imageView;
        }

        #endregion

        #region Collection

        protected NSTextField ConnectLine (NSTableView tableView, string viewIdentifier)
        {
            NSTextField textField;

            textField = tableView.MakeView (viewIdentifier, this) as NSTextField;
            if (textField == null) {
                textField = new NSTextField ();
                textField.Identifier = viewIdentifier;
                textField.Bordered = false;
                textField.Selectable = false;
                textField.Editable = false;
                textField.BackgroundColor = NSColor.FromRgba (0, 0, 0, 0);
            }

            // Text colour is set on every call, not just on creation, so a recycled field also
            // gets the normal control text colour.
            textField.TextColor = NSColor.ControlText;

            return textField;
        }

        #endregion
    }
}
