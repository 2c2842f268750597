using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace EVDANOR
{
	// @interface NSIndexPath (EVDANORAdditions)
	[Category]
	[BaseType (typeof(NSIndexPath))]
	interface NSIndexPath_EVDANORAdditions
	{
		// @property (readonly, nonatomic) NSInteger evdanor_section;
		[Export ("evdanor_section")]
		nint Evdanor_section { get; }

		// @property (readonly, nonatomic) NSInteger evdanor_item;
		[Export ("evdanor_item")]
		nint Evdanor_item { get; }

		// +(NSIndexPath *)evdanor_indexPathForItem:(NSInteger)item inSection:(NSInteger)section;
		[Static]
		[Export ("evdanor_indexPathForItem:inSection:")]
		NSIndexPath Evdanor_indexPathForItem (nint item, nint section);
	}
}
