// Stand-in for AppKit.NSToolbar and NSToolbarItem: a window's toolbar keeps its items and the selected one.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSToolbar", true)]
	public partial class NSToolbar : NSObject
	{
		readonly List<NSToolbarItem> items = new List<NSToolbarItem> ();

		public NSToolbar () { }
		public NSToolbar (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSToolbar (NSObjectFlag t) : base (t) { }
		protected internal NSToolbar (IntPtr handle) : base (handle) { }
		public NSToolbar (string identifier) { Identifier = identifier; }

		public virtual string Identifier { get; }
		public virtual string SelectedItemIdentifier { get; set; }
		public virtual bool Visible { get; set; } = true;
		public NSObject WeakDelegate { get; set; }
		public virtual NSToolbarItem [] Items => items.ToArray ();
		public virtual NSToolbarItem [] VisibleItems => items.Where (i => !i.Hidden).ToArray ();

		public virtual void InsertItem (string itemIdentifier, nint index)
		{
			var item = StandIn.Ask<NSToolbarItem> (WeakDelegate, "toolbar:itemForItemIdentifier:willBeInsertedIntoToolbar:", null, this, itemIdentifier, true)
				?? new NSToolbarItem (itemIdentifier);
			item.Toolbar = this;
			items.Insert ((int) Math.Min (index, items.Count), item);
		}

		public virtual void RemoveItem (nint index)
		{
			items [(int) index].Toolbar = null;
			items.RemoveAt ((int) index);
		}

		internal void Add (NSToolbarItem item)
		{
			if (!items.Contains (item)) {
				items.Add (item);
				item.Toolbar = this;
			}
		}
	}

	[Register ("NSToolbarItem", true)]
	public partial class NSToolbarItem : NSObject
	{
		public NSToolbarItem () { }
		public NSToolbarItem (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSToolbarItem (NSObjectFlag t) : base (t) { }
		protected internal NSToolbarItem (IntPtr handle) : base (handle) { }
		public NSToolbarItem (string itemIdentifier) { Identifier = itemIdentifier; }

		public virtual string Identifier { get; set; }
		public virtual string Label { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSView View { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual bool Bordered { get; set; }
		public virtual nint Tag { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual NSToolbar Toolbar { get; internal set; }

		public event EventHandler Activated;
	}
}
