using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;
using Foundation;
using AppKit;
using CoreGraphics;
using EVDANOR;

using Newtonsoft.Json;


using System.Security.Cryptography;

namespace merged
{
	/// <summary>
	/// Grid data source. Section 0 shows primaryItems, section 1 shows secondaryItems, and Data
	/// holds the header titles.
	/// </summary>
	sealed class AssemblyHelper : EVDANORCollectionViewDataSource
	{
		#region Computed Properties
		List<Tuple<FormStream, AppKit.NSImage>> primaryItems = new List<Tuple<FormStream, AppKit.NSImage>>();
		Dictionary<int, XmlFileConverter> primaryCells = new Dictionary<int, XmlFileConverter>();

		List<Tuple<FormStream, NSImage>> secondaryItems = new List<Tuple<FormStream, NSImage>>();
		Dictionary<int, XmlFileConverter> secondaryCells = new Dictionary<int, XmlFileConverter>();
		public List<string> Data = new List<string>();

		/// <summary>
		/// section is 1 for the primary list and 2 for the secondary list. Any other value throws
		/// NullReferenceException. Only cells already built are refreshed in place.
		/// </summary>
		public void SetItems(List<Tuple<FormStream, AppKit.NSImage>> v, int section)
		{
			Dictionary<int, XmlFileConverter> items = null;

			if (section == 1)
			{
				primaryItems = v;
				items = primaryCells;
			}
			else if (section == 2)
			{
				secondaryItems = v;
				items = secondaryCells;
			}

			for(int i = 0; i < v.Count(); i++)
			{
				if (items.ContainsKey(i))
					items[i].TestBuilder(v[i]);
			}
		}

		#endregion

		public AssemblyHelper()
		{
		}

		public override EVDANORCollectionViewCell cellForItemAtIndexPath(EVDANORCollectionView collectionView, NSIndexPath indexPath) 
		{
			var paths = indexPath.GetIndexes();
			int section = (int)paths[0];
			int index = (int)paths[1];

			Dictionary<int, XmlFileConverter> items = null;
			List<Tuple<FormStream, AppKit.NSImage>> v = null;

			// Only sections 0 and 1 have items. numberOfItemsInSection returns 0 beyond them, so v
			// is never null here.
			if (section == 0)
			{
				v = primaryItems;
				items = primaryCells;
			}
			else if (section == 1)
			{
				v = secondaryItems;
				items = secondaryCells;
			}
			var cell =
				collectionView.
				DequeueReusableCellWithIdentifier(MemoryDesigner.PublishResource(138252)) as StoreService;

			cell.ItemView.TestBuilder(v[index]);

			// Caches the item view by index so SetItems can refresh it without a reload.
			items[index] = cell.ItemView;

			return cell;
		}

		public override EVDANORCollectionViewReusableView viewForSupplementaryViewOfKind(EVDANORCollectionView collectionView, string kind, nint section)
		{
		    if (kind == (string)Constants.EVDANORCollectionViewGridLayoutHeaderKind)
		    {
				var view =
					collectionView.
					DequeueReusableSupplementaryViewOfKind(kind, MemoryDesigner.PublishResource(138221))
					as ProcessTable;
				view.QuoteBookmark = Data.Count() > (int)section
					? Data[(int)section] : "";
				
				return view;
		    }
		    return null;
		}

		public override nint NumberOfSectionsInCollectionView(EVDANORCollectionView collectionView)
			=> (nint)Math.Max(Data.Count, secondaryItems.Any() ? 2 : 1);

		public override nuint numberOfItemsInSection(EVDANORCollectionView collectionView, nint section) 
		{
			if (section == 0)
				return (nuint)primaryItems.Count;
			if (section == 1)
				return (nuint) secondaryItems.Count;
			return (nuint) 0;
		}

		public System.Action<nint> WriteCallback = ev => {} ;
	}
}
