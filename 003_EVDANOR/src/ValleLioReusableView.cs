using System;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace EVDANOR
{
	// @interface ValleLioReusableView : NSView
	[BaseType (typeof(NSView))]
	interface ValleLioReusableView
	{
		// @property (readonly, copy, nonatomic) NSString * reuseIdentifier;
		[Export ("reuseIdentifier")]
		string ReuseIdentifier { get; }

		// @property (readonly, copy, nonatomic) NSString * kind;
		[Export ("kind")]
		string Kind { get; }

		// -(id)initWithFrame:(CGRect)frameRect;
		[Export ("initWithFrame:")]
		IntPtr Constructor (CGRect frameRect);
	}
}
