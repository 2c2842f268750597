using System;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace EVDANOR
{
	// @interface ValleLioCell : NSView
	[BaseType (typeof(NSView))]
	interface ValleLioCell
	{
		// @property (strong, nonatomic) NSView * __nullable contentView;
		[NullAllowed, Export ("contentView", ArgumentSemantic.Strong)]
		NSView ContentView { get; set; }

		// @property (strong) NSIndexPath * __nullable indexPath;
		[NullAllowed, Export ("indexPath", ArgumentSemantic.Strong)]
		NSIndexPath IndexPath { get; }

		// @property (readonly, copy, nonatomic) NSString * reuseIdentifier;
		[Export ("reuseIdentifier")]
		string ReuseIdentifier { get; }

		// @property (strong) NSColor *backgroundColor;
		[Export ("backgroundColor", ArgumentSemantic.Strong)]
		NSColor BackgroundColor { get; set; }

		// @property (strong) NSImage *backgroundImage;
		[Export ("backgroundImage", ArgumentSemantic.Strong)]
		NSImage BackgroundImage { get; set; }

		// @property (nonatomic) BOOL selected;
		[Export ("selected")]
		bool Selected { get; set; }

		// @property (nonatomic) CGFloat crossfadeDuration;
		[Export ("crossfadeDuration")]
		nfloat CrossfadeDuration { get; set; }

		// @property (readonly, weak) ValleLio *collectionView;
		[Export ("collectionView", ArgumentSemantic.Weak)]
		EVDANORCollectionView CollectionView { get; }
		
		// -(id)initWithFrame:(CGRect)frameRect;
		[Export ("initWithFrame:")]
		IntPtr Constructor (CGRect frameRect);

		// -(void)setSelected:(BOOL)selected animated:(BOOL)animate;
		[Export ("setSelected:animated:")]
		void SetSelected (bool selected, bool animate);

		// -(void)willLayoutWithFrame:(CGRect)frame;
		[Export ("willLayoutWithFrame:")]
		void WillLayoutWithFrame (CGRect frame);

		// -(void)prepareForReuse;
		[Export ("prepareForReuse")]
		void PrepareForReuse_requires_super ();
	}
}
