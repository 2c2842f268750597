// Stand-in for AppKit.NSPopUpButton and NSPopUpButtonCell: a menu of items with one selected.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSPopUpButton", true)]
	public partial class NSPopUpButton : NSButton
	{
		public NSPopUpButton () { }
		public NSPopUpButton (NSCoder coder) : base (coder) { }
		protected NSPopUpButton (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButton (IntPtr handle) : base (handle) { }
		public NSPopUpButton (CGRect buttonFrame, bool pullsDown) : base (buttonFrame) { PullsDown = pullsDown; }

		internal override NSCell CreateCell () => new NSPopUpButtonCell ();

		NSPopUpButtonCell PopUpCell => (NSPopUpButtonCell) Cell;

		public virtual bool PullsDown { get; set; }
		public override NSMenu Menu { get => PopUpCell.Menu; set => PopUpCell.Menu = value; }
		public virtual NSMenuItem [] Items () => PopUpCell.Items;
		public virtual nint ItemCount => PopUpCell.Items.Length;
		public virtual NSMenuItem ItemAtIndex (nint index) => PopUpCell.Menu.ItemAt (index);
		public virtual NSMenuItem ItemWithTitle (string title) => PopUpCell.Menu.ItemWithTitle (title);
		public virtual nint IndexOfItem (NSMenuItem item) => PopUpCell.Menu.IndexOf (item);
		public virtual nint IndexOfItem (string title) => PopUpCell.Menu.IndexOf (title);
		public virtual nint IndexOfItem (nint tag) => Array.FindIndex (PopUpCell.Items, i => i.Tag == tag);

		public virtual void AddItem (string title) => PopUpCell.AddItem (title);
		public virtual void InsertItem (string title, nint index) => PopUpCell.Menu.InsertItem (new NSMenuItem (title), index);
		public virtual void RemoveItem (string title) { var i = ItemWithTitle (title); if (i != null) PopUpCell.Menu.RemoveItem (i); }
		public virtual void RemoveItem (nint index) => PopUpCell.Menu.RemoveItemAt (index);
		public virtual void RemoveAllItems () => PopUpCell.RemoveAllItems ();

		public virtual NSMenuItem SelectedItem => PopUpCell.SelectedItem;
		public virtual nint IndexOfSelectedItem => PopUpCell.IndexOfSelectedItem;
		public virtual string TitleOfSelectedItem => SelectedItem?.Title;
		public override string Title { get => TitleOfSelectedItem ?? string.Empty; set => SelectItem (value); }
		public virtual void SelectItem (NSMenuItem item) => PopUpCell.SelectItem (item);
		public virtual void SelectItem (nint index) => PopUpCell.SelectItem (index);
		public virtual void SelectItem (string title) => PopUpCell.SelectItem (ItemWithTitle (title));
	}

	[Register ("NSPopUpButtonCell", true)]
	public partial class NSPopUpButtonCell : NSButtonCell
	{
		nint selected = -1;

		public NSPopUpButtonCell () { }
		public NSPopUpButtonCell (NSCoder coder) : base (coder) { }
		protected NSPopUpButtonCell (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButtonCell (IntPtr handle) : base (handle) { }
		public NSPopUpButtonCell (string stringValue, bool pullDown) : base (stringValue) { }

		NSMenu menu;
		public override NSMenu Menu { get => menu ?? (menu = new NSMenu ()); set { menu = value; selected = value == null || value.Count == 0 ? -1 : 0; } }
		public virtual NSMenuItem [] Items => Menu.Items;
		public virtual NSMenuItem SelectedItem => Menu.ItemAt (selected);
		public virtual nint IndexOfSelectedItem => selected < Menu.Count ? selected : -1;
		public override string Title { get => SelectedItem?.Title ?? string.Empty; set => SelectItem (Menu.ItemWithTitle (value)); }

		public virtual void AddItem (string title)
		{
			Menu.AddItem (new NSMenuItem (title));
			if (selected < 0)
				selected = 0;
		}

		public virtual void RemoveAllItems ()
		{
			Menu.RemoveAllItems ();
			selected = -1;
		}

		public virtual void SelectItem (NSMenuItem item) => selected = item == null ? -1 : Menu.IndexOf (item);
		public virtual void SelectItem (nint index) => selected = index >= 0 && index < Menu.Count ? index : -1;
	}
}
