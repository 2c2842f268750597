/*
 * Declares the managed form of the native data-source protocol: an implementer reports how many
 * items each section holds and supplies the cell for each index path, and native objects are
 * wrapped by the named wrapper type.
 */
using System;
using CoreGraphics; using Foundation; using ObjCRuntime;

namespace EVDANOR
{
	[Protocol (Name = "EVDANORCollectionViewDataSource", WrapperType = typeof (EVDANORCollectionViewDataSourceWrapper))]
	public interface IJNWCollectionViewDataSource : INativeObject, IDisposable
	{
		[Preserve (Conditional = true)]
		[Export ("collectionView:numberOfItemsInSection:")]
		nuint numberOfItemsInSection (EVDANORCollectionView collectionView, nint section);

		[Preserve (Conditional = true)]
		[Export ("collectionView:cellForItemAtIndexPath:")]
		EVDANORCollectionViewCell cellForItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);
	}
}
