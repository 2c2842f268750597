// Stand-in for AppKit.NSComboBox and NSComboBoxDataSource: a text field with a list of values (its own, or
// asked of its data source); selecting raises SelectionChanged and sets the text.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSComboBox", true)]
	public partial class NSComboBox : NSTextField
	{
		readonly List<NSObject> values = new List<NSObject> ();
		nint selected = -1;
		NSObject weakDataSource;

		public NSComboBox () { }
		public NSComboBox (NSCoder coder) : base (coder) { }
		protected NSComboBox (NSObjectFlag t) : base (t) { }
		protected internal NSComboBox (IntPtr handle) : base (handle) { }
		public NSComboBox (CGRect frameRect) : base (frameRect) { }

		public static readonly NSString SelectionDidChangeNotification = new NSString ("NSComboBoxSelectionDidChangeNotification");

		public virtual bool UsesDataSource { get; set; }
		public virtual bool Completes { get; set; }
		public virtual bool HasVerticalScroller { get; set; } = true;
		public virtual nint VisibleItems { get; set; } = 5;
		public NSObject WeakDataSource { get => weakDataSource; set { weakDataSource = value; UsesDataSource = value != null; } }
		public virtual NSComboBoxDataSource DataSource { get => weakDataSource as NSComboBoxDataSource; set => WeakDataSource = value; }

		public event EventHandler SelectionChanged;

		public virtual nint Count => UsesDataSource ? StandIn.Ask<nint> (weakDataSource, "numberOfItemsInComboBox:", 0, this) : values.Count;
		public virtual NSObject [] Values => UsesDataSource ? Enumerable.Range (0, (int) Count).Select (i => GetItemObject (i)).ToArray () : values.ToArray ();

		public virtual NSObject GetItemObject (nint index)
			=> UsesDataSource ? StandIn.Ask<NSObject> (weakDataSource, "comboBox:objectValueForItemAtIndex:", null, this, index)
				: index >= 0 && index < values.Count ? values [(int) index] : null;

		public virtual void Add (NSObject aobject) => values.Add (aobject);
		public virtual void Add (NSObject [] items) => values.AddRange (items);
		public virtual void Insert (NSObject aObject, nint index) => values.Insert ((int) index, aObject);
		public virtual void Remove (NSObject aObject) => values.RemoveAll (v => v.IsEqual (aObject));
		public virtual void RemoveAt (nint index) => values.RemoveAt ((int) index);
		public virtual void RemoveAll () { values.Clear (); selected = -1; }
		public virtual nint IndexOf (NSObject anObject) => values.FindIndex (v => v.IsEqual (anObject));
		public virtual void ReloadData () { if (selected >= Count) selected = -1; }

		public virtual nint SelectedIndex => selected;
		public virtual NSObject SelectedValue => selected < 0 ? null : GetItemObject (selected);

		public virtual void SelectItem (nint itemIndex)
		{
			var index = itemIndex >= 0 && itemIndex < Count ? itemIndex : -1;
			if (index == selected)
				return;
			selected = index;
			if (index >= 0)
				StringValue = GetItemObject (index)?.ToString () ?? string.Empty;
			var n = new NSNotification (SelectionDidChangeNotification, this);
			SelectionChanged?.Invoke (this, new NSNotificationEventArgs (n));
			StandIn.Tell (WeakDelegate, "comboBoxSelectionDidChange:", n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		public virtual void SelectItem (NSObject aObject) => SelectItem (IndexOf (aObject));
	}

	[Register ("NSComboBoxDataSource", true)]
	[Model]
	public partial class NSComboBoxDataSource : NSObject
	{
		public NSComboBoxDataSource () { }
		protected internal NSComboBoxDataSource (IntPtr handle) : base (handle) { }

		[Export ("numberOfItemsInComboBox:")]
		public virtual nint ItemCount (NSComboBox comboBox) => 0;
		[Export ("comboBox:objectValueForItemAtIndex:")]
		public virtual NSObject ObjectValueForItem (NSComboBox comboBox, nint index) => null;
		[Export ("comboBox:indexOfItemWithStringValue:")]
		public virtual nint IndexOfItem (NSComboBox comboBox, string value) => -1;
		[Export ("comboBox:completedString:")]
		public virtual string CompletedString (NSComboBox comboBox, string uncompletedString) => null;
	}
}
