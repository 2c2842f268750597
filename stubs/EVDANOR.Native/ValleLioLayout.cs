// Stand-in for the native ValleLioLayout and its grid and list layouts: each lays the collection
// view's sections out from top to bottom (header, items, footer) in the width of the view, asking its
// delegate for the sizes it answers, and gives the frames of items, headers and footers.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR.Native
{
	[NativeClass ("ValleLioLayout")]
	public class ValleLioLayout : NativeObject
	{
		protected class Section
		{
			public CGRect Frame;
			public CGRect Header;
			public CGRect Footer;
			public CGRect [] Items = new CGRect [0];
		}

		protected Section [] sections = new Section [0];
		nfloat preparedWidth = -1;

		/// <summary>The collection view that uses this layout (weak).</summary>
		public ValleLio Owner { get; set; }

		protected IntPtr View => Owner?.Self ?? IntPtr.Zero;

		protected nfloat Width => Owner?.ViewSize.Width ?? 0;

		[Export ("collectionView")]
		public IntPtr CollectionView () => View;

		[Export ("contentSize")]
		public CGSize ContentSize () => new CGSize (Width, sections.Length == 0 ? 0 : sections [sections.Length - 1].Frame.GetMaxY ());

		[Export ("scrollDirection")]
		public long ScrollDirection () => 0;

		[Export ("shouldApplyExistingLayoutAttributesOnLayout")]
		public bool ShouldApplyExistingLayoutAttributesOnLayout () => true;

		[Export ("invalidateLayout")]
		public void InvalidateLayout () => preparedWidth = -1;

		[Export ("prepareLayout")]
		public void PrepareLayout ()
		{
			preparedWidth = Width;
			var list = new List<Section> ();
			nfloat y = 0;
			var count = Owner?.SectionCount () ?? 0;
			for (int s = 0; s < count; s++) {
				var section = Lay (s, Owner.ItemCount (s), y);
				list.Add (section);
				y = section.Frame.GetMaxY ();
			}
			sections = list.ToArray ();
		}

		/// <summary>Lays out one section from y down.</summary>
		protected virtual Section Lay (int section, int items, nfloat y) => new Section { Frame = new CGRect (0, y, Width, 0), Items = new CGRect [items] };

		/// <summary>A change of width lays the items out again; a subclass may ask for more.</summary>
		[Export ("shouldInvalidateLayoutForBoundsChange:")]
		public virtual bool ShouldInvalidateLayoutForBoundsChange (CGRect newBounds) => newBounds.Width != preparedWidth;

		[Export ("layoutAttributesForItemAtIndexPath:")]
		public IntPtr LayoutAttributesForItem (NSIndexPath indexPath)
		{
			var (s, i) = Native.Key (indexPath);
			if (s < 0 || s >= sections.Length || i < 0 || i >= sections [s].Items.Length)
				return IntPtr.Zero;
			return ValleLioLayoutAttributes.Make (sections [s].Items [i], 0);
		}

		[Export ("layoutAttributesForSupplementaryItemInSection:kind:")]
		public IntPtr LayoutAttributesForSupplementaryItem (nint section, string kind)
		{
			if (section < 0 || section >= sections.Length)
				return IntPtr.Zero;
			var frame = kind == HeaderKind ? HeaderFrame ((int) section) : kind == FooterKind ? sections [(int) section].Footer : CGRect.Empty;
			if (frame.Height <= 0)
				return IntPtr.Zero;
			return ValleLioLayoutAttributes.Make (frame, kind == HeaderKind ? 1 : 0);
		}

		protected virtual string HeaderKind => null;

		protected virtual string FooterKind => null;

		protected virtual CGRect HeaderFrame (int section) => sections [section].Header;

		/// <summary>
		/// The items whose frames meet the rectangle, asking the layout (which a subclass of the
		/// program's may answer) for each frame.
		/// </summary>
		[Export ("indexPathsForItemsInRect:")]
		public NSArray IndexPathsForItemsInRect (CGRect rect)
		{
			var found = new List<NSObject> ();
			for (int s = 0; s < sections.Length; s++) {
				if (!sections [s].Frame.IntersectsWith (rect))
					continue;
				for (int i = 0; i < sections [s].Items.Length; i++) {
					var indexPath = Native.IndexPath (s, i);
					if (ValleLio.FrameOf (Native.Send<IntPtr> (Self, "layoutAttributesForItemAtIndexPath:", indexPath)).IntersectsWith (rect))
						found.Add (indexPath);
				}
			}
			return NSArray.FromNSObjects (found.ToArray ());
		}

		[Export ("rectForSectionAtIndex:")]
		public CGRect RectForSectionAtIndex (nint index) => index >= 0 && index < sections.Length ? sections [index].Frame : CGRect.Empty;

		/// <summary>
		/// The neighbour of an item: left and right are the previous and next items, up and down the
		/// nearest item in the row above or below; the item itself when there is none.
		/// </summary>
		[Export ("indexPathForNextItemInDirection:currentIndexPath:")]
		public NSIndexPath IndexPathForNextItemInDirection (long direction, NSIndexPath current)
		{
			var all = sections.SelectMany ((sec, s) => sec.Items.Select ((frame, i) => (s, i, frame))).ToList ();
			var at = all.FindIndex (x => (x.s, x.i) == Native.Key (current));
			if (at < 0)
				return current;
			var here = all [at].frame;
			switch (direction) {
			case 0:
				return at > 0 ? Native.IndexPath (all [at - 1].s, all [at - 1].i) : current;
			case 1:
				return at + 1 < all.Count ? Native.IndexPath (all [at + 1].s, all [at + 1].i) : current;
			}
			var up = direction == 2;
			var next = all.Where (x => up ? x.frame.GetMidY () < here.GetMinY () : x.frame.GetMidY () > here.GetMaxY ())
				.OrderBy (x => Math.Abs ((double) (x.frame.GetMidY () - here.GetMidY ())))
				.ThenBy (x => Math.Abs ((double) (x.frame.GetMidX () - here.GetMidX ())))
				.Select (x => Native.IndexPath (x.s, x.i))
				.FirstOrDefault ();
			return next ?? current;
		}

		public IntPtr Delegate { [Export ("delegate")] get; [Export ("setDelegate:")] set; }

		/// <summary>Asks the delegate for a value when it answers the selector, else gives the default.</summary>
		protected T Ask<T> (string selector, T otherwise, params object [] args)
			=> Native.Implements (Delegate, selector) ? Native.Send<T> (Delegate, selector, args) : otherwise;
	}

	[NativeClass ("EVDANORCollectionViewGridLayout")]
	public class EVDANORCollectionViewGridLayout : ValleLioLayout
	{
		public CGSize ItemSize { [Export ("itemSize")] get; [Export ("setItemSize:")] set; } = new CGSize (100.0, 100.0);

		public bool ItemPaddingEnabled { [Export ("itemPaddingEnabled")] get; [Export ("setItemPaddingEnabled:")] set; } = true;

		public nfloat ItemHorizontalMargin { [Export ("itemHorizontalMargin")] get; [Export ("setItemHorizontalMargin:")] set; }

		public nfloat VerticalSpacing { [Export ("verticalSpacing")] get; [Export ("setVerticalSpacing:")] set; }

		protected override string HeaderKind => ValleLio.GridLayoutHeaderKind;

		protected override string FooterKind => ValleLio.GridLayoutFooterKind;

		/// <summary>
		/// Items go in rows of as many as fit the width. With padding, the room left over is shared
		/// out evenly between and around the items; without, they sit side by side, the horizontal
		/// margin apart. The section's insets come from the delegate.
		/// </summary>
		protected override Section Lay (int section, int items, nfloat y)
		{
			var size = Ask ("sizeForItemInCollectionView:", ItemSize, View);
			var insets = Ask ("collectionView:layout:insetForSectionAtIndex:", new NSEdgeInsets (), View, Self, (nint) section);
			var header = Ask ("collectionView:heightForHeaderInSection:", (nfloat) 0, View, (nint) section);
			var footer = Ask ("collectionView:heightForFooterInSection:", (nfloat) 0, View, (nint) section);
			var width = Width - insets.Left - insets.Right;
			var margin = ItemHorizontalMargin;
			var columns = Math.Max (1, (int) Math.Floor ((double) ((width - margin) / (size.Width + margin))));
			nfloat left, step;
			if (ItemPaddingEnabled) {
				var gap = (nfloat) Math.Max (0, (double) ((width - columns * size.Width) / (columns + 1)));
				left = insets.Left + gap;
				step = size.Width + gap;
			} else {
				left = insets.Left + margin;
				step = size.Width + margin;
			}
			var result = new Section { Header = new CGRect (0, y, Width, header), Items = new CGRect [items] };
			var top = y + header + insets.Top;
			var rows = (items + columns - 1) / columns;
			for (int i = 0; i < items; i++)
				result.Items [i] = new CGRect (left + (i % columns) * step, top + (i / columns) * (size.Height + VerticalSpacing), size.Width, size.Height);
			var bottom = top + rows * size.Height + Math.Max (0, rows - 1) * VerticalSpacing + insets.Bottom;
			result.Footer = new CGRect (0, bottom, Width, footer);
			result.Frame = new CGRect (0, y, Width, bottom + footer - y);
			return result;
		}
	}

	[NativeClass ("EVDANORCollectionViewListLayout")]
	public class EVDANORCollectionViewListLayout : ValleLioLayout
	{
		public nfloat RowHeight { [Export ("rowHeight")] get; [Export ("setRowHeight:")] set; } = 44;

		public bool StickyHeaders { [Export ("stickyHeaders")] get; [Export ("setStickyHeaders:")] set; }

		public nfloat VerticalSpacing { [Export ("verticalSpacing")] get; [Export ("setVerticalSpacing:")] set; }

		protected override string HeaderKind => ValleLio.ListLayoutHeaderKind;

		protected override string FooterKind => ValleLio.ListLayoutFooterKind;

		/// <summary>One row per item, the width of the view, as tall as the delegate says or RowHeight.</summary>
		protected override Section Lay (int section, int items, nfloat y)
		{
			var header = Ask ("collectionView:heightForHeaderInSection:", (nfloat) 0, View, (nint) section);
			var footer = Ask ("collectionView:heightForFooterInSection:", (nfloat) 0, View, (nint) section);
			var result = new Section { Header = new CGRect (0, y, Width, header), Items = new CGRect [items] };
			var top = y + header;
			for (int i = 0; i < items; i++) {
				var height = Ask ("collectionView:heightForRowAtIndexPath:", RowHeight, View, Native.IndexPath (section, i));
				result.Items [i] = new CGRect (0, top, Width, height);
				top += height + (i + 1 < items ? VerticalSpacing : 0);
			}
			result.Footer = new CGRect (0, top, Width, footer);
			result.Frame = new CGRect (0, y, Width, top + footer - y);
			return result;
		}

		/// <summary>
		/// A sticky header stays at the top of the view while its section is scrolled under it, and is
		/// pushed up by the end of its section.
		/// </summary>
		protected override CGRect HeaderFrame (int section)
		{
			var header = sections [section].Header;
			if (!StickyHeaders || Owner == null)
				return header;
			var top = Owner.VisibleRect.Y;
			var y = Math.Min (Math.Max ((double) header.Y, (double) top), (double) (sections [section].Frame.GetMaxY () - header.Height));
			return new CGRect (header.X, (nfloat) y, header.Width, header.Height);
		}

		public override bool ShouldInvalidateLayoutForBoundsChange (CGRect newBounds) => StickyHeaders || base.ShouldInvalidateLayoutForBoundsChange (newBounds);
	}
}
