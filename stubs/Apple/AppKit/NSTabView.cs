// Stand-in for AppKit.NSTabView, NSTabViewItem and NSTabViewDelegate: tabs with one selected; selecting
// asks and tells the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSTabView", true)]
	public partial class NSTabView : NSView
	{
		readonly List<NSTabViewItem> items = new List<NSTabViewItem> ();

		public NSTabView () { }
		public NSTabView (NSCoder coder) : base (coder) { }
		protected NSTabView (NSObjectFlag t) : base (t) { }
		protected internal NSTabView (IntPtr handle) : base (handle) { }
		public NSTabView (CGRect frameRect) : base (frameRect) { }

		public NSObject WeakDelegate { get; set; }
		public virtual NSTabViewDelegate Delegate { get => WeakDelegate as NSTabViewDelegate; set => WeakDelegate = value; }
		public virtual NSTabViewItem [] Items => items.ToArray ();
		public virtual nint Count => items.Count;
		public virtual NSTabViewItem Selected { get; private set; }
		public virtual bool DrawsBackground { get; set; } = true;

		public virtual void Add (NSTabViewItem tabViewItem) => Insert (tabViewItem, items.Count);

		public virtual void Insert (NSTabViewItem tabViewItem, nint index)
		{
			items.Insert ((int) index, tabViewItem);
			tabViewItem.TabView = this;
			if (Selected == null)
				Select (tabViewItem);
		}

		public virtual void Remove (NSTabViewItem tabViewItem)
		{
			items.Remove (tabViewItem);
			tabViewItem.TabView = null;
			if (Selected == tabViewItem)
				Select (items.FirstOrDefault ());
		}

		public virtual NSTabViewItem Item (nint index) => items [(int) index];
		public virtual nint IndexOf (NSTabViewItem tabViewItem) => items.IndexOf (tabViewItem);
		public virtual nint IndexOf (NSObject identifier) => items.FindIndex (i => Equals (i.Identifier, identifier));

		public virtual void Select (NSTabViewItem tabViewItem)
		{
			if (tabViewItem == Selected || !StandIn.Ask (WeakDelegate, "tabView:shouldSelectTabViewItem:", true, this, tabViewItem))
				return;
			StandIn.Tell (WeakDelegate, "tabView:willSelectTabViewItem:", this, tabViewItem);
			Selected?.View?.RemoveFromSuperview ();
			Selected = tabViewItem;
			if (tabViewItem?.View != null) {
				tabViewItem.View.Frame = Bounds;
				AddSubview (tabViewItem.View);
			}
			StandIn.Tell (WeakDelegate, "tabView:didSelectTabViewItem:", this, tabViewItem);
		}

		public virtual void SelectAt (nint index) => Select (index >= 0 && index < items.Count ? items [(int) index] : null);
		public virtual void Select (NSObject identifier) => SelectAt (IndexOf (identifier));
	}

	[Register ("NSTabViewItem", true)]
	public partial class NSTabViewItem : NSObject
	{
		public NSTabViewItem () { }
		public NSTabViewItem (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSTabViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSTabViewItem (IntPtr handle) : base (handle) { }
		public NSTabViewItem (NSObject identifier) { Identifier = identifier; }

		public virtual NSObject Identifier { get; set; }
		public virtual string Label { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSView View { get; set; }
		public virtual NSViewController ViewController { get => viewController; set { viewController = value; View = value?.View; } }
		NSViewController viewController;
		public virtual NSTabView TabView { get; internal set; }
	}

	[Register ("NSTabViewDelegate", true)]
	[Model]
	public partial class NSTabViewDelegate : NSObject
	{
		public NSTabViewDelegate () { }
		protected internal NSTabViewDelegate (IntPtr handle) : base (handle) { }

		[Export ("tabView:didSelectTabViewItem:")]
		public virtual void DidSelect (NSTabView tabView, NSTabViewItem item) { }
	}
}
