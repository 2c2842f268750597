// Stand-in for AppKit.NSTableColumn: a table's column with its identifier, title and width.
using System;
using Foundation;

namespace AppKit
{
	[Register ("NSTableColumn", true)]
	public partial class NSTableColumn : NSObject
	{
		public NSTableColumn () { }
		public NSTableColumn (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSTableColumn (NSObjectFlag t) : base (t) { }
		protected internal NSTableColumn (IntPtr handle) : base (handle) { }
		public NSTableColumn (string identifier) { Identifier = identifier; }

		public virtual string Identifier { get; set; }
		public virtual string Title { get => HeaderCell.StringValue; set => HeaderCell.StringValue = value; }
		public virtual NSTableHeaderCell HeaderCell { get; set; } = new NSTableHeaderCell ();
		public virtual nfloat Width { get; set; } = 100;
		public virtual nfloat MaxWidth { get; set; } = 1000;
		public virtual bool Hidden { get; set; }
		public virtual bool Editable { get; set; }
		public virtual NSSortDescriptor SortDescriptorPrototype { get; set; }
		public virtual NSTableView TableView { get; set; }
		public virtual void SizeToFit () { }
	}

	[Register ("NSTableHeaderCell", true)]
	public partial class NSTableHeaderCell : NSTextFieldCell
	{
		public NSTableHeaderCell () { }
		protected internal NSTableHeaderCell (IntPtr handle) : base (handle) { }
	}
}
