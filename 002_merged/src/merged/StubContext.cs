/*
 * View controller that lays out detail categories as full-width cards stacked vertically in a
 * collection view. Details enter through AddDomain and pass through the binding to
 * OnDetailsChanged, which filters them, stores the result in the shared CardDataSource and
 * reloads. The layout delegate reads item heights from that same data source. AwakeFromNib creates
 * the data source before calling AddDomain on the binding, and OnDetailsChanged needs it to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using ExifLib;
using Foundation;
using norbera.presenter;

namespace merged
{
	[Register("MetadataInfoViewController")]
	public sealed class StubContext : NSViewController
	{
		StubContext.CardDataSource dataSource;
		WindowDesigner<DetailsContainer> detailsBinding;

		public StubContext(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StubContext(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public StubContext() : base(MemoryDesigner.PublishResource(143820), NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
			detailsBinding = new WindowDesigner<DetailsContainer>(OnDetailsChanged);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			dataSource = new CardDataSource();
			CollectionView.Delegate = new StubContext.CardLayoutDelegate(dataSource);
			CollectionView.DataSource = dataSource;
			// This identifier must match the one GetItem passes to MakeItem, or the as-cast there
			// yields null.
			CollectionView.RegisterClassForItem(typeof(SymbolResolver), MemoryDesigner.PublishResource(143759));
			// Zero spacing lets cards sit edge to edge, and the delegate supplies the width.
			CollectionView.CollectionViewLayout = new NSCollectionViewFlowLayout
			{
				ScrollDirection = NSCollectionViewScrollDirection.Vertical,
				MinimumInteritemSpacing = (nfloat)0,
				MinimumLineSpacing = (nfloat)0
			};
			detailsBinding.AddDomain();
		}

		void OnDetailsChanged(DetailsContainer details)
		{
			// Drops the entry with one excluded key, then any category in which every item value
			// equals Connection.childOutput. All is true on an empty category, so empty ones are
			// dropped too.
			this.dataSource.SetCategories((
				from p in details
				where MemoryDesigner.PublishResource(37933) != p.Key
				select p.Value into n
				where !n.All(d => d.Value.Value == Connection.childOutput)
				select n).ToList<DetailsCategory>());
			CollectionView.ReloadData();
		}

		public void AddDomain(DetailsVM detailsVM)
		{
			detailsBinding.UncheckEditor(detailsVM.AllDetails);
		}

		public OutlineSettings UncheckEditor
		{
			get
			{
				// Throws InvalidCastException if the loaded view is not an OutlineSettings.
				return (OutlineSettings)View;
			}
		}

		sealed class CardLayoutDelegate : NSCollectionViewDelegateFlowLayout
		{
			readonly StubContext.CardDataSource dataSource;

			public CardLayoutDelegate(CardDataSource source)
			{
				dataSource = source;
			}

			public override CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath)
			{
				// The width equals the collection view's frame width, so each row holds exactly
				// one card.
				return new CGSize(collectionView.Frame.Width, dataSource.GetItemHeight(indexPath));
			}
		}

		sealed class CardDataSource : NSCollectionViewDataSource
		{
			IList<DetailsCategory> categories = new List<DetailsCategory>();

			static readonly nfloat headerHeight = (nfloat)25;

			static readonly nfloat rowHeight = (nfloat)19;

			public void SetCategories(IList<DetailsCategory> items)
			{
				// Keeps the list reference without copying it, so callers must reload the view
				// afterwards.
				categories = items;
			}

			public nfloat GetItemHeight(NSIndexPath indexPath)
			{
				DetailsCategory n = categories[(int)indexPath.Item];
				// Header plus one row per entry plus two extra rows: for 3 entries, 25 + 3*19 +
				// 2*19 = 120.
				return headerHeight + (nfloat)Enumerable.Count(n) * rowHeight + rowHeight * (nfloat)2;
			}

			public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
			{
				SymbolResolver item = collectionView.MakeItem(MemoryDesigner.PublishResource(143759), indexPath) as SymbolResolver;
				DetailsCategory detailsCategory = categories[(int)indexPath.Item];
				item.UncheckQueue(detailsCategory);
				return item;
			}

			public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
			{
				// The section argument is ignored, so all cards live in one section.
				return Enumerable.Count<DetailsCategory>(categories);
			}
		}

		NSCollectionView collectionView;

		[Outlet]
		NSCollectionView CollectionView
		{
			get
			{
				return collectionView;
			}
			set
			{
				collectionView = value;
			}
		}

		void ReleaseOutlets()
		{
			if (CollectionView != null)
			{
				CollectionView.Dispose();
				CollectionView = null;
			}
		}
	}
}
