/*
 * Registered as an Objective-C class, this view shows a title and a disclosure control for a tree
 * node. Interface Builder fills the three outlets before AwakeFromNib runs. AwakeFromNib sizes the
 * disclosure image to the control's backing-pixel frame and hooks its click event. ExitGroup
 * refreshes the title, rotation and constraint from the node, and a click passes the current node
 * to ToggleExpansion.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
	[Register("BackupMenuCategoryCell")]
	public sealed class AddinAttribute : PluginEventArgs
	{
		public AddinAttribute(IntPtr ptr) : base(ptr)
		{
		}

		[Export("initWithCoder:")]
		public AddinAttribute(NSCoder coder) : base(coder)
		{
		}

		private NSTextField titleField;
		[Outlet]
		public NSTextField TitleField
		{
			get
			{
				return titleField;
			}
			set
			{
				titleField = value;
			}
		}

		private BookmarkLayout disclosureExpander;
		[Outlet]
		public BookmarkLayout DisclosureExpander
		{
			get
			{
				return disclosureExpander;
			}
			set
			{
				disclosureExpander = value;
			}
		}

		private NSLayoutConstraint disclosureCenterOffset;
		[Outlet]
		public NSLayoutConstraint DisclosureCenterOffset
		{
			get
			{
				return disclosureCenterOffset;
			}
			set
			{
				disclosureCenterOffset = value;
			}
		}

		public override void AwakeFromNib()
		{
			// Backing coordinates give the frame in device pixels, so on a 2x display a 20x20
			// frame yields a 40x40 image.
			CGRect cgRect = this.DisclosureExpander.ConvertRectToBacking(this.DisclosureExpander.Frame);
			this.DisclosureExpander.urlInitialized += new Action(this.OnDisclosureClicked);
			NSImage image = BackupSimpleTool.NativeToolbox.JoinCommand(MemoryDesigner.PublishResource(140000), new CGSize(cgRect.Width, cgRect.Height), null);
			this.DisclosureExpander.Image = BackupSimpleTool.MenuManager.IncreaseFile(image, MenuItemLayout.propStoreDisposed);
		}

		private void OnDisclosureClicked()
		{
			// With no node bound, a click does nothing.
			if (urlInitialized != null)
			{
				this.ToggleExpansion(urlInitialized);
			}
		}

		protected override void ExitGroup(NodeEventArgs args)
		{
			this.TitleField.StringValue = args.Name;
			// Rotation is 0 when UpdateFunction is true and 90 degrees otherwise, and the offset
			// changes from 0.5 to 1 along with it.
			this.DisclosureExpander.BoundsRotation = (args.UpdateFunction ? 0f : 90f);
			this.DisclosureCenterOffset.Constant = (args.UpdateFunction ? 0.5f : 1f);
		}

		private void ToggleExpansion(NodeEventArgs e)
		{
			SymbolTree symbolTree = this.IncreaseFile<SymbolTree>();
			if (symbolTree.IsItemExpanded(e))
			{
				// An expanded item whose category name is empty is never collapsed here.
				if (e.Item.Category.Name == "")
				{
					return;
				}
				symbolTree.CollapseItem(e);
				return;
			}
			else
			{
				symbolTree.TestBuilder(e);
				if (e.UncheckSelection(symbolTree.UncheckEditor))
				{
					symbolTree.UpdateMethod(symbolTree.UncheckEditor);
					return;
				}
				return;
			}
		}
	}
}
