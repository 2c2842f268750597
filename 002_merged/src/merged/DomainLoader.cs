/*
 * Supplies a single-section collection view with one cell per ConnectionLoader in the array last
 * passed to QuoteBookmark. Each cell is a reused MemoryQueue bound to its item, with a callback
 * that reports the item's index through urlInitialized.
 */
using System;
using AppKit;
using Foundation;
using EVDANOR;

namespace merged
{
    internal sealed class DomainLoader : EVDANORCollectionViewDataSource
    {
        public Action<nint> urlInitialized;
        private ConnectionLoader[] userDataHandle;

        public DomainLoader()
        {
            // Starting with a no-op delegate and an empty array means invoking urlInitialized
            // never hits null and the view shows zero items before QuoteBookmark.
            urlInitialized = delegate { };
            userDataHandle = new ConnectionLoader[0];
        }

        private void DisposeOutline(nint index)
        {
            urlInitialized(index);
        }

        public void QuoteBookmark(ConnectionLoader[] items)
        {
            userDataHandle = items;
        }

        public override EVDANORCollectionViewCell cellForItemAtIndexPath(EVDANORCollectionView collectionView, NSIndexPath indexPath)
        {
            MemoryQueue s = collectionView.DequeueReusableCellWithIdentifier(MemoryDesigner.PublishResource(142691)) as MemoryQueue;

            // Index 1 of the path is the item, because the only section is 0; the callback reports
            // this captured num.
            int num = (int)indexPath.GetIndexes()[1];
            ConnectionLoader item = userDataHandle[num];
            s.urlInitialized.FreeBitmap(item, delegate
            {
                DisposeOutline((nint)num);
            });
            return s;
        }

        public override nint NumberOfSectionsInCollectionView(EVDANORCollectionView collectionView)
        {
            return 1;
        }

        public override nuint numberOfItemsInSection(EVDANORCollectionView collectionView, nint section)
        {
            return (nuint)userDataHandle.Length;
        }
    }
}
