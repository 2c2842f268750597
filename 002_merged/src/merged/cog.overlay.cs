using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Linq;

namespace merged {
	public sealed class RegistrySerializer<A> where A : Foundation.NSObject, FunctionList
	{
		readonly A duty;

		DiskService accents;
		NSEvent dragEvent;
		bool shouldDrag;
		PathDesigner maxUnit;
		Action foreground;

		string[] fileNames;

		public RegistrySerializer (A host)
		{
			duty = host;

			// Register type(s) we recognize
			host.RegisterForDraggedTypes (new string [] { NSPasteboard.NSFilenamesType });
		}

		public void Prepare (NSEvent evt, DiskService filepathProvider)
		{
			this.shouldDrag = true;
			this.dragEvent = evt;
			this.accents = filepathProvider;
		}

		public bool DragMoved (NSEvent evt)
		{
			if (this.shouldDrag) {
				var local1 = duty.ConvertPointFromView (dragEvent.LocationInWindow, null);
				var local2 = duty.ConvertPointFromView (evt.LocationInWindow, null);
				// A drag starts only once the pointer has moved more than 20 points on either axis
				// from the mouse-down location.
				if (Math.Abs (local2.X - local1.X) > 20 || Math.Abs (local2.Y - local1.Y) > 20) {
					shouldDrag = false;
					// Compute a rectangle where the image should appear (centered on cursor, if possible)
					var frame = new CGRect () {
						Location = new CGPoint (local2.X - 16, local2.Y - 16),
						Size = new CGSize (32, 32)
					};
					// We don't want the Finder to move the files, just inform us of the drop
					duty.SetDraggingSourceOperationMask (NSDragOperation.Copy, false);
					// Start the drag and drop process
					duty.DragPromisedFilesOfTypes (
						 new [] { WindowSite.FormatMenuItem (333) }, // Files of this type we will supply on demand
						 frame, // The image and where it should appear
						 duty, // Event source (what the spec calls the "DraggingSource")
						 true, // Slide back on failed?
						 evt
					);
					// We started a drag, so let the caller know that they don't need to pass it their mouse move event
					return true;
				}
			}

			// We did not start a drag, pass it on to the caller
			return false;
		}

		public void DragEnded (NSEvent evt)
		{
			this.shouldDrag = false;
		}

		// This method is called by the Finder to find out where we will be depositing files.
		public string[] FilesDropped (NSUrl dropDestination)
		{
			// Prepare must have run first, or accents is null here.
			return this.accents.ConnectLine (dropDestination);
		}

		public void DrangingItem (NSImage anImage, CGPoint screenPoint)
		{

		}

		public void DraggingItemMoved (NSImage anImage, CGPoint screenPoint)
		{

		}

		// This method is called when an drag has concluded, perfomed by this class
		public void DraggedImage (NSImage anImage, CGPoint screenPoint, NSDragOperation operation)
		{
			// Runs once per finished drag; accents is cleared so the next drag needs a new
			// Prepare.
			this.accents.FormatMenuItem ();
			this.accents = null;
		}

		public bool draggingSourceOperationMaskForLocal => true;


		// The following methods implement the Destination side of the Drag and Drop spec

		// Method invoked by the system to inquire about what kinds of drag operations we allow
		public NSDragOperation DraggingEntered(NSDraggingInfo sender, PathDesigner widget)
		{
			this.maxUnit = widget;
			// The dropped file names are read once on entry and kept for each later
			// DraggingUpdated check.
			var fs = sender.DraggingPasteboard.GetPropertyListForType (NSPasteboard.NSFilenamesType);

			if(fs is NSArray) {
				fileNames = NSArray.FromArray<NSString> (fs as NSArray).Select (fsw => fsw.ToString()).ToArray();
			}

			return DraggingUpdated (sender);
		}

		public NSDragOperation DraggingEntered (NSDraggingInfo sender)
		{
			// This overload leaves maxUnit and fileNames untouched, so it depends on state from an
			// earlier call.
			return DraggingUpdated (sender);
		}

		public void DraggingExited(NSDraggingInfo sender)
		{
			this.maxUnit = null;
			this.fileNames = null;
		}

		NSDragOperation DraggingUpdated(NSDraggingInfo sender)
		{
			if(fileNames != null) {
				// maxUnit is only set by the two-argument DraggingEntered, so it must have run
				// before fileNames is non-null here.
				if(maxUnit.FormatMenuItem(fileNames)) {
					// The action is stored so PrepareForDragOperation can run it only for a drop
					// that was accepted.
					foreground = maxUnit.ConnectLine;
					return NSDragOperation.Copy;
				}
			}

			foreground = null;

			return NSDragOperation.None;
		}

		public bool PrepareForDragOperation(NSDraggingInfo sender)
		{
			// A local copy keeps the call on the value that was checked.
			var tmp = foreground;
			if (tmp != null)
				tmp ();

			// Returning false tells AppKit to refuse the drop when no copy was accepted.
			return foreground != null;
		}
	}
}
