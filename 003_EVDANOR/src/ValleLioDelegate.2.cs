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
		void didDeselectItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didDoubleClickItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didDoubleClickItemAtIndexPath:")]
		void didDoubleClickItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didEndDisplayingCell:(ValleLioCell *)cell forItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didEndDisplayingCell:forItemAtIndexPath:")]
		void didEndDisplayingCell (ValleLio collectionView, ValleLioCell cell, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didRightClickItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didRightClickItemAtIndexPath:")]
		void didRightClickItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didScrollToItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didScrollToItemAtIndexPath:")]
		void didScrollToItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView didSelectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:didSelectItemAtIndexPath:")]
		void didSelectItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView mouseDownInItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:mouseDownInItemAtIndexPath:")]
		void mouseDownInItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(void)collectionView:(ValleLio *)collectionView mouseUpInItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:mouseUpInItemAtIndexPath:")]
		void mouseUpInItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldDeselectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldDeselectItemAtIndexPath:")]
		bool shouldDeselectItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldScrollToItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldScrollToItemAtIndexPath:")]
		bool shouldScrollToItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);

		// @optional -(BOOL)collectionView:(ValleLio *)collectionView shouldSelectItemAtIndexPath:(NSIndexPath *)indexPath;
		[Export ("collectionView:shouldSelectItemAtIndexPath:")]
		bool shouldSelectItemAtIndexPath (ValleLio collectionView, NSIndexPath indexPath);
	}
}
