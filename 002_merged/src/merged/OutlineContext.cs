/*
 * Builds a tree of nodes over backup items for a checkbox outline view and rolls selection up from
 * leaves to tri-state branch checkboxes. A leaf is a node with no children that wraps a backup
 * item. Setting a leaf's selection writes it through to that item. Each branch derives its
 * checkbox state from its children, and the counting properties walk the tree recursively.
 * Children are appended, inserted in name order, or sorted afterwards with Realize. Cleanup breaks
 * the parent and child links from the top down.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using norbera.presenter;
namespace merged
{
public sealed class OutlineContext :  Foundation.NSObject {
		private norbera.presenter.BackupItemVM _backup;
		public List<OutlineContext> Children;
		private Foundation.NSString _name;
		private AppKit.NSImage _icon;
		private OutlineContext _parent;
		private bool _selected;
		/// <summary>
		/// A null backup gives a node without an icon, labelled with a localized string.
		/// </summary>
		public OutlineContext (norbera.presenter.BackupItemVM backup, OutlineContext parent = null)
		{
			Backup = backup;
			Children = new List<OutlineContext> ();
			Selected = false;
			Parent = parent;
			if (backup != null) {
				Name = new NSString(backup.DisplayName);
				Icon = ImageForConversionPreset(backup.type);
			} else {
				Name = new NSString(WindowSite.FormatMenuItem(135595));
				Icon = null;
			}
		}
		public norbera.presenter.BackupItemVM Backup {
			get {
				return _backup;
			}
			private set {
				_backup = value;
			}
		}
		public Foundation.NSString Name {
			get {
				return _name;
			}
			private set {
				_name = value;
			}
		}
		public AppKit.NSImage Icon {
			get {
				return _icon;
			}
			private set {
				_icon = value;
			}
		}
		public OutlineContext Parent {
			get {
				return _parent;
			}
			private set {
				_parent = value;
			}
		}
		private bool selected {
			get { return _selected; }
			set { _selected = value; }
		}
		/// <summary>
		/// For a branch, the getter ignores the stored flag and reports true only when every
		/// descendant resolves to On. The setter still stores the flag and writes it to the backup
		/// item.
		/// </summary>
		public bool Selected {
			get {
				if (IsLeafNode) {
					return selected;
				}
				return (Checked == NSCellStateValue.On);
			}
			set {
				selected = value;
				if (Backup != null) {
					Backup.selected = value;
				}
			}
		}
		public NSCellStateValue Checked {
			get {
				return ResolveChecked ();
			}
		}
		/// <summary>
		/// A childless node without a backup item is not a leaf.
		/// </summary>
		public bool IsLeafNode {
			get {
				if (Children.Count == 0) {
					return Backup != null;
				}
				return false;
			}
		}
		/// <summary>
		/// Children are cleaned before the list is cleared, so the whole subtree is detached.
		/// </summary>
		public void Cleanup ( )
		{
			foreach (var variable in Children) {
				variable.Cleanup ();
			}
			Parent = null;
			Children.Clear ();
		}
		/// <summary>
		/// Only leaves of type versionInstance are counted. Leaves of other types add zero.
		/// </summary>
		public int LeafNodeCount {
			get {
				int num = 0;
				if (!IsLeafNode) {
					foreach (var variable in Children) {
						num += variable.LeafNodeCount;
					}
				} else {
					num = Backup.type == NetworkOptions.versionInstance ? 1 : 0;
				}
				return num;
			}
		}
		/// <summary>
		/// A leaf that does not match falls through to its empty child list and yields 0.
		/// </summary>
		public int SelectedLeafNodeCount {
			get {
				if (IsLeafNode) {
					if (Selected) {
						if (Backup.type == NetworkOptions.versionInstance) {
							return 1;
						}
					}
				}
				int num = 0;
				foreach (var variable in Children) {
					num += variable.SelectedLeafNodeCount;
				}
				return num;
			}
		}
		private AppKit.NSImage ImageForConversionPreset (NetworkOptions type)
		{
			string str = "";
			switch (type) {
			case NetworkOptions.variableHandle:
				str = WindowSite.FormatMenuItem(135530);
				break;
			case NetworkOptions.fontAvailable:
				str = WindowSite.FormatMenuItem(135553);
				break;
			case NetworkOptions.uriList:
				str = WindowSite.FormatMenuItem(135530);
				break;
			case NetworkOptions.versionInstance:
				str = WindowSite.FormatMenuItem(135576);
				break;
			}
			return NSBundle.MainBundle.ImageForResource (str);
		}
		/// <summary>
		/// Returns how many leaves flip state. For example, with three leaves, one already true,
		/// passing true returns 2. Each node along the way, branches included, also has Selected
		/// set.
		/// </summary>
		public int UpdateChildren (bool val)
		{
			int num = 0;
			if (IsLeafNode) {
				if ((Selected && !val) || (!Selected && val)) {
					num = 1;
				}
			} else {
				foreach (var current in Children) {
					num += current.UpdateChildren (val);
				}
			}
			Selected = val;
			return num;
		}
		/// <summary>
		/// Unlike UpdateChildren, only leaves are assigned, and nothing is counted.
		/// </summary>
		public void UpdatePage (bool val)
		{
			if (IsLeafNode) {
				Selected = val;
				return;
			}
			foreach (var contxt in Children) {
				contxt.UpdatePage (val);
			}
		}
		/// <summary>
		/// Inserts before the first child whose name is equal or greater, ignoring case. With
		/// children "a" and "c", adding "B" lands at index 1. An equal name goes in front of its
		/// match.
		/// </summary>
		public void AddChildOutlineContext (OutlineContext context, bool performNameSort = false)
		{
			if (performNameSort) {
				int index = 0;
				foreach (var contxt in Children) {
					NSComparisonResult nSComparisonResult = context.Name.Compare (contxt.Name, NSStringCompareOptions.CaseInsensitiveSearch);
					if (nSComparisonResult == NSComparisonResult.Ascending) {
						break;
					}
					if (nSComparisonResult == NSComparisonResult.Same) {
						break;
					}
					index++;
				}
				Children.Insert (index, context);
				return;
			}
			Children.Add (context);
		}
		/// <summary>
		/// Sorts only the direct children, comparing lowercased names ordinally.
		/// </summary>
		public void Realize ()
		{
			Children.Sort ((OutlineContext lhs, OutlineContext rhs) => String.CompareOrdinal (lhs.Name.ToString ().ToLower (), rhs.Name.ToString ().ToLower ()));
		}
		private NSCellStateValue ResolveChecked ()
		{
			if (IsLeafNode) {
				if (Selected) {
					return NSCellStateValue.On;
				}
			}
			if (IsLeafNode) {
				if (!Selected) {
					return NSCellStateValue.Off;
				}
			}
			bool flag = true;
			bool flag2 = true;
			// A Mixed child returns at once. Otherwise flag means no child is Off and flag2 means
			// no child is On. Children On and Off gives Mixed.
			foreach (var context in Children) {
				if (context.Checked == NSCellStateValue.Off) {
					flag = false;
				} else if (context.Checked == NSCellStateValue.On) {
					flag2 = false;
				} else {
					return NSCellStateValue.Mixed;
				}
			}
			if (flag) {
				return NSCellStateValue.On;
			}
			if (flag2) {
				return NSCellStateValue.Off;
			}
			return NSCellStateValue.Mixed;
		}
}
}
