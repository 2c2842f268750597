using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	// Stand-in: the outline data source's tree questions, which NSOutlineView asks by selector.
	public partial class NSOutlineViewDataSource
	{
		[Export ("outlineView:numberOfChildrenOfItem:")]
		public virtual nint GetChildrenCount (NSOutlineView outlineView, NSObject item) => 0;

		[Export ("outlineView:child:ofItem:")]
		public virtual NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item) => null;

		[Export ("outlineView:isItemExpandable:")]
		public virtual bool ItemExpandable (NSOutlineView outlineView, NSObject item) => false;
	}
}
