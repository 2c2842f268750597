/*
 * Renders ContextSite elements as text cells with a fixed row height of 18. The column identified
 * as "TabColumn" shows the element's Title right-aligned in disabled text colour and not
 * selectable. Any other column shows Data as selectable text.
 */
using System;
using AppKit;
using ObjCRuntime;

namespace merged
{
    public sealed class ProjectLoader : FileList<ContextSite>
    {
        private static string variableHandle;

        public ProjectLoader ()
        {
        }

        public override nfloat GetRowHeight (NSTableView tableView, nint row)
        {
            return 18;
        }

        protected override NSView FormatMenuItem (NSTableView tableView, NSTableColumn tableColumn, nint row, ContextSite element)
        {
            var textField = tableView.MakeView ("01cb8d78-e568", this) as NSTextField;
            if (textField == null) {
                textField = new NSTextField ();
                textField.Identifier = "01cb8d78-e568";
                textField.Bordered = false;
                textField.Editable = false;
                textField.BackgroundColor = NSColor.FromRgba (0, 0, 0, 0);
            }

            // Reset on every call because a recycled field may come from the TabColumn branch,
            // which turns selection off.
            textField.Selectable = true;

            string str = string.Empty;
            if (tableColumn.Identifier.Equals ("TabColumn")) {
                textField.Selectable = false;
                textField.Alignment = NSTextAlignment.Right;
                textField.TextColor = NSColor.DisabledControlText;
                str = element.Title;
            } else
                str = element.Data;

            // Null becomes empty, so StringValue always receives a string.
            if (String.IsNullOrEmpty (str))
                str = string.Empty;

            textField.StringValue = str;

            return textField;
        }
    }
}
