/*
 * Serves the items of a two-section collection view from two lists of (FormStream, NSImage) pairs,
 * with section 0 backed by the primary list and section 1 by the secondary list. Each time a cell
 * is built, its item view is recorded under the item's index, so that a later ToggleRegistry call
 * with a new list can push the new data into views already on screen. Section headers take their
 * titles from cmn by section number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using EVDANOR;



namespace merged
{
	sealed class ToolboxOptions : EVDANORCollectionViewDataSource
	{
		public Action<nint> lockCollection = (n) => {};
		/// <summary>
		/// Backs section 0; primaryBindings maps an item index to the item view that
		/// cellForItemAtIndexPath last filled for it.
		/// </summary>
		List<Tuple<FormStream, NSImage>> primaryItems = new List<Tuple<FormStream, NSImage>>();
		Dictionary<int, OptionsFactory> primaryBindings = new Dictionary<int, OptionsFactory>();

		List<Tuple<FormStream, NSImage>> secondaryItems = new List<Tuple<FormStream, NSImage>>();
		Dictionary<int, OptionsFactory> secondaryBindings = new Dictionary<int, OptionsFactory>();

		/// <summary>
		/// Header titles by section index; a section with no entry gets an empty title.
		/// </summary>
		public List<string> cmn = new List<string>();

		/// <summary>
		/// Section 1 replaces the primary list and 2 the secondary list. Then every index that has
		/// a recorded view gets the new item, e.g. a new list of 3 with views recorded at 0 and 2
		/// updates just those two, while views recorded at indexes past the new count keep their
		/// old data.
		/// </summary>
		public void ToggleRegistry(List<Tuple<FormStream, NSImage>> dataSource, int section)
		{
			Dictionary<int, OptionsFactory> bindings = null;
			if (section == 1) {
				primaryItems = dataSource;
				bindings = primaryBindings;
			} else if (section == 2) {
				secondaryItems = dataSource;
				bindings = secondaryBindings;
			}

			var index = 0;
			while (index < dataSource.Count()) {
				if (bindings.ContainsKey (index)) {
					bindings [index].ToggleRegistry (dataSource [index]);
				}
				index++;
			}
		}

		public override EVDANORCollectionViewCell cellForItemAtIndexPath(EVDANORCollectionView cv, NSIndexPath indexPath)
		{
			var indexes = indexPath.GetIndexes();
			int section = (int)indexes [0];
			int model = (int)indexes [1];
			Dictionary<int, OptionsFactory> bindings = null;
			List<Tuple<FormStream, NSImage>> dataSource = null;
			if (section == 0) {
				dataSource = primaryItems;
				bindings = primaryBindings;
			} else if (section == 1) {
				dataSource = secondaryItems;
				bindings = secondaryBindings;
			}
			var cell = cv.DequeueReusableCellWithIdentifier (PartitionFactory.ToggleRegistry(145733)) as StoreService;
			cell.ItemView.ToggleRegistry (dataSource [model]);
			// Overwrites any earlier view for this index, since reused cells move between indexes,
			// so ToggleRegistry refreshes the view now showing the item.
			bindings [model] = cell.ItemView;
			return cell;
		}

		public override EVDANORCollectionViewReusableView viewForSupplementaryViewOfKind(EVDANORCollectionView cv, string kind, nint section)
		{
			if (kind == (string)Constants.EVDANORCollectionViewGridLayoutHeaderKind) {
				var header = cv.DequeueReusableSupplementaryViewOfKind (kind, PartitionFactory.ToggleRegistry(145702)) as StreamStream;
				// Guards against cmn holding fewer titles than there are sections.
				header.ToggleRegistry = cmn.Count > section ? cmn [(int)section] : "";
				return header;
			}

			// Kinds other than the grid header get no view.
			return null;
		}

		public override nint NumberOfSectionsInCollectionView(EVDANORCollectionView cv)
		{
			// The second section is reported only while the secondary list has items.
			return secondaryItems.Any() ? 2 : 1;
		}

		public override nuint numberOfItemsInSection(EVDANORCollectionView cv, nint section)
		{
			if (section == 0) {
				return (nuint)primaryItems.Count;
			} else if (section == 1) {
				return (nuint)secondaryItems.Count;
			}

			return (nuint)0;
		}
		
	}
}
