// Stand-in for AppKit.NSCollectionView and its items, layouts and protocols: the view asks its data source
// for sections, item counts and items (made from registered item classes), or makes one item per Content
// object from its ItemPrototype; item views are laid out in rows by the flow layout (sizes from the delegate
// or the layout) and become subviews.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSCollectionView", true)]
	public partial class NSCollectionView : NSView
	{
		readonly Dictionary<string, Type> itemClasses = new Dictionary<string, Type> ();
		readonly List<(NSIndexPath path, NSCollectionViewItem item)> items = new List<(NSIndexPath, NSCollectionViewItem)> ();
		NSObject [] content = Array.Empty<NSObject> ();

		public NSCollectionView () { }
		public NSCollectionView (NSCoder coder) : base (coder) { }
		protected NSCollectionView (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionView (IntPtr handle) : base (handle) { }
		public NSCollectionView (CGRect frameRect) : base (frameRect) { }

		public NSObject WeakDataSource { get; set; }
		public NSObject WeakDelegate { get; set; }
		public virtual NSCollectionViewDataSource DataSource { get => WeakDataSource as NSCollectionViewDataSource; set => WeakDataSource = value; }
		public virtual NSCollectionViewDelegate Delegate { get => WeakDelegate as NSCollectionViewDelegate; set => WeakDelegate = value; }
		public virtual NSCollectionViewLayout CollectionViewLayout { get; set; }
		public virtual NSCollectionViewItem ItemPrototype { get; set; }
		public virtual CGSize MinItemSize { get; set; }
		public virtual CGSize MaxItemSize { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;

		/// <summary>The objects shown one per item (made from ItemPrototype) when there is no data source.</summary>
		public virtual NSObject [] Content {
			get => content;
			set {
				content = value ?? Array.Empty<NSObject> ();
				if (WeakDataSource == null)
					ReloadData ();
			}
		}

		public virtual void RegisterClassForItem (Type itemClass, string identifier) => itemClasses [identifier] = itemClass;
		public virtual void RegisterNib (NSNib nib, string identifier) { }

		public virtual NSCollectionViewItem MakeItem (string identifier, NSIndexPath indexPath)
		{
			if (identifier == null || !itemClasses.TryGetValue (identifier, out var type))
				return null;
			var item = (NSCollectionViewItem) Activator.CreateInstance (type);
			item.Identifier = identifier;
			return item;
		}

		public virtual NSCollectionViewItem NewItemForRepresentedObject (NSObject obj)
		{
			var prototype = ItemPrototype ?? new NSCollectionViewItem ();
			var item = (NSCollectionViewItem) Activator.CreateInstance (prototype.GetType ());
			item.RepresentedObject = obj;
			return item;
		}

		public virtual nint NumberOfSections => WeakDataSource == null ? 1 : StandIn.Ask<nint> (WeakDataSource, "numberOfSectionsInCollectionView:", 1, this);
		public virtual nint GetNumberOfItems (nint section)
			=> WeakDataSource == null ? (section == 0 ? content.Length : 0) : StandIn.Ask<nint> (WeakDataSource, "collectionView:numberOfItemsInSection:", 0, this, section);

		public virtual void ReloadData ()
		{
			foreach (var (_, item) in items)
				item.View?.RemoveFromSuperview ();
			items.Clear ();
			var sections = NumberOfSections;
			for (nint s = 0; s < sections; s++) {
				var count = GetNumberOfItems (s);
				for (nint i = 0; i < count; i++) {
					var path = NSIndexPath.FromItemSection (i, s);
					var item = WeakDataSource == null ? NewItemForRepresentedObject (content [(int) i])
						: StandIn.Ask<NSCollectionViewItem> (WeakDataSource, "collectionView:itemForRepresentedObjectAtIndexPath:", null, this, path);
					if (item == null)
						continue;
					item.CollectionView = this;
					items.Add ((path, item));
				}
			}
			Layout ();
		}

		public override void Layout ()
		{
			base.Layout ();
			var flow = CollectionViewLayout as NSCollectionViewFlowLayout;
			var spacing = flow?.MinimumInteritemSpacing ?? 0;
			var lineSpacing = flow?.MinimumLineSpacing ?? 0;
			var inset = flow?.SectionInset ?? default;
			var horizontal = flow?.ScrollDirection == NSCollectionViewScrollDirection.Horizontal;
			double x = inset.Left, y = inset.Top, line = 0;
			var width = Frame.Width > 0 ? (double) Frame.Width : double.MaxValue;
			var height = Frame.Height > 0 ? (double) Frame.Height : double.MaxValue;
			foreach (var (path, item) in items) {
				var size = SizeOf (path, item, flow);
				if (!horizontal && x > inset.Left && x + size.Width > width - inset.Right) {
					x = inset.Left; y += line + lineSpacing; line = 0;
				} else if (horizontal && y > inset.Top && y + size.Height > height - inset.Bottom) {
					y = inset.Top; x += line + lineSpacing; line = 0;
				}
				var view = item.View;
				if (view != null) {
					view.Frame = new CGRect (x, y, size.Width, size.Height);
					if (view.Superview != this)
						AddSubview (view);
				}
				if (horizontal) {
					y += size.Height + spacing;
					line = Math.Max (line, size.Width);
				} else {
					x += size.Width + spacing;
					line = Math.Max (line, size.Height);
				}
			}
		}

		CGSize SizeOf (NSIndexPath path, NSCollectionViewItem item, NSCollectionViewFlowLayout flow)
		{
			var size = StandIn.Ask<CGSize> (WeakDelegate, "collectionView:layout:sizeForItemAtIndexPath:", CGSize.Empty, this, CollectionViewLayout, path);
			if (size.IsEmpty)
				size = flow != null && !flow.ItemSize.IsEmpty ? flow.ItemSize : !MinItemSize.IsEmpty ? MinItemSize : item.View?.Frame.Size ?? CGSize.Empty;
			if (size.IsEmpty)
				size = new CGSize (50, 50);
			return size;
		}

		public virtual NSCollectionViewItem ItemAtIndex (nint index) => index >= 0 && index < items.Count ? items [(int) index].item : null;
		public virtual NSCollectionViewItem GetItem (NSIndexPath indexPath) => items.FirstOrDefault (i => i.path.IsEqual (indexPath)).item;
		public virtual NSCollectionViewItem [] VisibleItems () => items.Select (i => i.item).ToArray ();
	}

	[Register ("NSCollectionViewItem", true)]
	public partial class NSCollectionViewItem : NSViewController
	{
		bool selected;

		public NSCollectionViewItem () { }
		public NSCollectionViewItem (NSCoder coder) : base (coder) { }
		protected NSCollectionViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewItem (IntPtr handle) : base (handle) { }
		public NSCollectionViewItem (string nibNameOrNull, NSBundle nibBundleOrNull) : base (nibNameOrNull, nibBundleOrNull) { }

		public virtual NSCollectionView CollectionView { get; internal set; }
		public virtual bool Selected { get => selected; set => selected = value; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSTextField TextField { get; set; }
	}

	[Register ("NSCollectionViewLayout", true)]
	public partial class NSCollectionViewLayout : NSObject
	{
		public NSCollectionViewLayout () { }
		protected internal NSCollectionViewLayout (IntPtr handle) : base (handle) { }
		public virtual NSCollectionView CollectionView { get; internal set; }
		public virtual void InvalidateLayout () => CollectionView?.Layout ();
	}

	[Register ("NSCollectionViewFlowLayout", true)]
	public partial class NSCollectionViewFlowLayout : NSCollectionViewLayout
	{
		public NSCollectionViewFlowLayout () { }
		protected internal NSCollectionViewFlowLayout (IntPtr handle) : base (handle) { }

		public virtual nfloat MinimumLineSpacing { get; set; } = 10;
		public virtual nfloat MinimumInteritemSpacing { get; set; } = 10;
		public virtual CGSize ItemSize { get; set; } = new CGSize (50, 50);
		public virtual NSCollectionViewScrollDirection ScrollDirection { get; set; }
		public virtual NSEdgeInsets SectionInset { get; set; }
	}

	[Register ("NSCollectionViewDataSource", true)]
	[Model]
	public partial class NSCollectionViewDataSource : NSObject
	{
		public NSCollectionViewDataSource () { }
		protected internal NSCollectionViewDataSource (IntPtr handle) : base (handle) { }

		[Export ("collectionView:numberOfItemsInSection:")]
		public virtual nint GetNumberofItems (NSCollectionView collectionView, nint section) => 0;
		[Export ("collectionView:itemForRepresentedObjectAtIndexPath:")]
		public virtual NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath) => null;
	}

	[Register ("NSCollectionViewDelegate", true)]
	[Model]
	public partial class NSCollectionViewDelegate : NSObject
	{
		public NSCollectionViewDelegate () { }
		protected internal NSCollectionViewDelegate (IntPtr handle) : base (handle) { }
	}

	[Register ("NSCollectionViewDelegateFlowLayout", true)]
	[Model]
	public partial class NSCollectionViewDelegateFlowLayout : NSCollectionViewDelegate
	{
		public NSCollectionViewDelegateFlowLayout () { }
		protected internal NSCollectionViewDelegateFlowLayout (IntPtr handle) : base (handle) { }

		[Export ("collectionView:layout:sizeForItemAtIndexPath:")]
		public virtual CGSize SizeForItem (NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath) => CGSize.Empty;
	}
}
