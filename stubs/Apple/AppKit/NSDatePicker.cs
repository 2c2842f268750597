// Stand-in for AppKit.NSDatePicker: a control whose value is a date; DateValue reads and sets it.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSDatePicker", true)]
	public partial class NSDatePicker : NSControl
	{
		public NSDatePicker () { }
		public NSDatePicker (NSCoder coder) : base (coder) { }
		protected NSDatePicker (NSObjectFlag t) : base (t) { }
		protected internal NSDatePicker (IntPtr handle) : base (handle) { }
		public NSDatePicker (CGRect frameRect) : base (frameRect) { }

		public virtual NSDate DateValue {
			get => ObjectValue as NSDate ?? (NSDate) (ObjectValue = NSDate.Now);
			set => ObjectValue = value;
		}

		public virtual NSDate MinDate { get; set; }
		public virtual NSDate MaxDate { get; set; }
	}
}
