using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	// @protocol ValleLioDelegate <NSObject>
	[Protocol, Model]
	[BaseType (typeof(NSObject))]
	interface ValleLioDelegate
	{
		// @optional -(void)collectionView:(ValleLio *)collectionView didDeselectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didDeselectItemAtIndexPath:")]
		void didDeselectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didDoubleClickItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didDoubleClickItemAtIndexPath:")]
		void didDoubleClickItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didEndDisplayingCell:(ValleLioCell *)cell forItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didEndDisplayingCell:forItemAtIndexPath:")]
		void didEndDisplayingCell (EVDANORCollectionView collectionView, ValleLioCell cell, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didRightClickItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didRightClickItemAtIndexPath:")]
		void didRightClickItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didScrollToItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didScrollToItemAtIndexPath:")]
		void didScrollToItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didSelectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didSelectItemAtIndexPath:")]
		void didSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView mouseDownInItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:mouseDownInItemAtIndexPath:")]
		void mouseDownInItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView mouseUpInItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:mouseUpInItemAtIndexPath:")]
		void mouseUpInItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldDeselectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldDeselectItemAtIndexPath:")]
		bool shouldDeselectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldScrollToItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldScrollToItemAtIndexPath:")]
		bool shouldScrollToItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldSelectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldSelectItemAtIndexPath:")]
		bool shouldSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);
	}
}
