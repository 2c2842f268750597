/*
 * Serves an array of DirectoryProvider items to an EVDANOR collection view as one section, giving
 * each cell a callback that passes its index to variableHandle. Callers swap the array with
 * FormatMenuItem and assign variableHandle to receive selections.
 */
using System;
using AppKit;
using Foundation;
using EVDANOR;

namespace merged
{
	sealed class StubTree : EVDANORCollectionViewDataSource
	{
		DirectoryProvider[] items;
		public Action<nint> variableHandle;

		public StubTree()
		{
			// A no-op default gives Select something to call before any handler is assigned.
			variableHandle = index => { };
			items = new DirectoryProvider[0];
		}

		void Select(nint index) => variableHandle(index);

		public void FormatMenuItem(DirectoryProvider[] newItems)
		{
			items = newItems;
		}

		public override EVDANORCollectionViewCell cellForItemAtIndexPath(EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			var cell = collectionView.DequeueReusableCellWithIdentifier(WindowSite.FormatMenuItem(140421)) as MethodTree;
			
			// The second index-path component is the item position; with one section, index path
			// [0, 3] selects items[3].
			var index = (int)indexPath.GetIndexes()[1];

			var item = items[index];
			cell.variableHandle.FormatMenuItem(item, () => Select(index));
			return cell;
		}

		public override nint NumberOfSectionsInCollectionView(EVDANORCollectionView collectionView) => 1;

		public override nuint numberOfItemsInSection(EVDANORCollectionView collectionView, nint section) => (nuint)items.Length;
	}
}
