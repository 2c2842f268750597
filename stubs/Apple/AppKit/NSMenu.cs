// Stand-in for AppKit.NSMenu and NSMenuItem: menus keep their items; a context menu pops up as "[menu] items"
// (nobody chooses one here).
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSMenu", true)]
	public partial class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem> ();

		public NSMenu () { }
		public NSMenu (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSMenu (NSObjectFlag t) : base (t) { }
		protected internal NSMenu (IntPtr handle) : base (handle) { }
		public NSMenu (string aTitle) { Title = aTitle; }

		public virtual string Title { get; set; } = string.Empty;
		public virtual bool AutoEnablesItems { get; set; } = true;
		public virtual NSFont Font { get; set; }
		public virtual NSMenu Supermenu { get; internal set; }
		public NSObject WeakDelegate { get; set; }
		public virtual nint Count => items.Count;
		public virtual NSMenuItem [] Items { get => items.ToArray (); set { RemoveAllItems (); foreach (var i in value) AddItem (i); } }
		public virtual NSMenuItem [] ItemArray () => items.ToArray ();

		public virtual void AddItem (NSMenuItem newItem) => InsertItem (newItem, items.Count);

		public virtual NSMenuItem AddItem (string title, Selector action, string charCode)
		{
			var item = new NSMenuItem (title, action, charCode);
			AddItem (item);
			return item;
		}

		public virtual void InsertItem (NSMenuItem newItem, nint index)
		{
			items.Insert ((int) index, newItem);
			newItem.Menu = this;
		}

		public virtual void RemoveItem (NSMenuItem item)
		{
			items.Remove (item);
			item.Menu = null;
		}

		public virtual void RemoveItemAt (nint index) => RemoveItem (items [(int) index]);
		public virtual void RemoveAllItems ()
		{
			foreach (var i in items)
				i.Menu = null;
			items.Clear ();
		}

		public virtual NSMenuItem ItemAt (nint index) => index >= 0 && index < items.Count ? items [(int) index] : null;
		public virtual NSMenuItem ItemWithTitle (string title) => items.FirstOrDefault (i => i.Title == title);
		public virtual nint IndexOf (NSMenuItem index) => items.IndexOf (index);
		public virtual nint IndexOf (string aTitle) => items.FindIndex (i => i.Title == aTitle);
		public virtual void Update () { }

		internal void Print () => StandIn.Show ("menu", (string.IsNullOrEmpty (Title) ? "" : Title + ": ") + string.Join (" | ", items.Where (i => !i.Hidden).Select (i => i.IsSeparatorItem ? "—" : i.Title)));

		public static void PopUpContextMenu (NSMenu menu, NSEvent theEvent, NSView view) => menu?.Print ();
		public static void PopUpContextMenu (NSMenu menu, NSEvent theEvent, NSView view, NSFont font) => menu?.Print ();
	}

	[Register ("NSMenuItem", true)]
	public partial class NSMenuItem : NSObject
	{
		public NSMenuItem () { }
		public NSMenuItem (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSMenuItem (NSObjectFlag t) : base (t) { }
		protected internal NSMenuItem (IntPtr handle) : base (handle) { }
		public NSMenuItem (string title) { Title = title; }
		public NSMenuItem (string title, EventHandler handler) : this (title) { Activated += handler; }
		public NSMenuItem (string title, string charCode, EventHandler handler) : this (title, handler) { KeyEquivalent = charCode; }
		public NSMenuItem (string title, Selector selectorAction, string charCode) : this (title) { Action = selectorAction; KeyEquivalent = charCode; }

		public virtual string Title { get; set; } = string.Empty;
		public virtual NSAttributedString AttributedTitle { get; set; }
		public virtual bool IsSeparatorItem { get; private set; }
		public virtual NSCellStateValue State { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual nint Tag { get; set; }
		public virtual string KeyEquivalent { get; set; } = string.Empty;
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSView View { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual NSMenu Menu { get; internal set; }
		public virtual bool HasSubmenu => submenu != null;
		NSMenu submenu;
		public virtual NSMenu Submenu {
			get => submenu;
			set {
				submenu = value;
				if (value != null)
					value.Supermenu = Menu;
			}
		}

		public event EventHandler Activated;
	}
}
