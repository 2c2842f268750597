// Stand-in for AppKit.NSPasteboard and NSDraggingInfo: the general pasteboard is a store of values by type
// inside this process (there is no system pasteboard here).
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	[Register ("NSPasteboard", true)]
	public partial class NSPasteboard : NSObject
	{
		readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject> ();
		readonly List<string> types = new List<string> ();

		protected internal NSPasteboard (IntPtr handle) : base (handle) { }
		NSPasteboard (string name) { Name = name; }

		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard ("Apple CFPasteboard general");
		public static NSPasteboard FromName (string name) => name == GeneralPasteboard.Name ? GeneralPasteboard : new NSPasteboard (name);

		public static NSString NSFilenamesType { get; } = new NSString ("NSFilenamesPboardType");

		public string Name { get; }
		public nint ChangeCount { get; private set; }
		public string [] Types => types.ToArray ();

		public nint ClearContents ()
		{
			values.Clear ();
			types.Clear ();
			return ++ChangeCount;
		}

		public nint DeclareTypes (string [] newTypes, NSObject newOwner)
		{
			ClearContents ();
			types.AddRange (newTypes);
			return ChangeCount;
		}

		bool Set (string type, NSObject value)
		{
			if (!types.Contains (type))
				types.Add (type);
			values [type] = value;
			ChangeCount++;
			return true;
		}

		public bool SetStringForType (string str, string dataType) => Set (dataType, new NSString (str));
		public string GetStringForType (string dataType) => values.TryGetValue (dataType, out var v) ? (v as NSString)?.ToString () ?? (v as NSData)?.ToString () : null;
		public NSObject GetPropertyListForType (string dataType) => values.TryGetValue (dataType, out var v) ? v : null;
	}

	/// <summary>What a drag carries: its pasteboard, source and location.</summary>
	public partial interface INSDraggingInfo
	{
		NSPasteboard DraggingPasteboard { get; }
	}

	[Register ("NSDraggingInfo", true)]
	[Model]
	public partial class NSDraggingInfo : NSObject, INSDraggingInfo
	{
		public NSDraggingInfo () { }
		protected internal NSDraggingInfo (IntPtr handle) : base (handle) { }
		public NSDraggingInfo (NSPasteboard pasteboard, CoreGraphics.CGPoint location, NSDragOperation mask, NSObject source)
		{
			DraggingPasteboard = pasteboard;
			DraggingLocation = location;
			DraggingSourceOperationMask = mask;
			DraggingSource = source;
		}

		public virtual NSPasteboard DraggingPasteboard { get; }
		public virtual CoreGraphics.CGPoint DraggingLocation { get; }
		public virtual NSDragOperation DraggingSourceOperationMask { get; }
		public virtual NSObject DraggingSource { get; }
	}
}
