/*
 * Holds helpers for delivering slow values and for dragging files to and from views.
 * GroupEventArgs passes the default value at once, loads a Lazy in the background, and drops
 * results that a newer AddDomain call has superseded. OutlineHelper starts a promised-file drag
 * after the pointer moves more than 20 points from the stored mouse-down, hands file creation to
 * the StoreScope, and accepts dropped filename lists that the FormType approves. IncreaseFile
 * finds the nearest ancestor view of a requested type.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Threading.Tasks;
using System.Threading;

namespace merged
{
    /// <summary>
    /// Passes a lazily obtained value to a callback, computing it in the background when needed
    /// and dropping results that were replaced by a newer value in the meantime.
    /// </summary>
    public sealed class GroupEventArgs<A>
    {
        readonly NSObject owner;
        readonly Action<A> callback;
        readonly A defaultValue;

        public GroupEventArgs (NSObject sender, Action<A> event_, A value = default (A))
        {
            owner = sender;
            callback = event_;
            defaultValue = value;
        }

        /// <summary>
        /// Compared by reference, so a different Lazy holding an equal value still triggers a new
        /// load.
        /// </summary>
        Lazy<A> current;

        CancellationTokenSource cancellation = new CancellationTokenSource ();

        /// <summary>
        /// Each new value cancels the previous token, so earlier loads still in flight never reach
        /// the callback. Example: a value set to X and then to Y before X finishes loading delivers
        /// the default, then only Y's result.
        /// </summary>
        public void AddDomain (Lazy<A> a)
        {
            if (current == a)
                return; // so we do not run twice for the same value
            current = a;
            cancellation.Cancel ();
            cancellation = new CancellationTokenSource ();
            var token = cancellation.Token;
            if (a == null) {
                callback (defaultValue);
                return;
            } 
            if (a.IsValueCreated) {                
                callback (a.Value);                 
                return;                
            }
            // The default value is shown immediately so stale content from the previous value is
            // not left in place while loading.
            callback (defaultValue);
            Task.Run (() => LoadValue (token, a));
        }

        void LoadValue (CancellationToken token, Lazy<A> lazy)
        {
            if (token.IsCancellationRequested) 
                return;
            var v = lazy.Value; // heavy operation may happen here (e.g. decoding jpegs)
            if (token.IsCancellationRequested)
                return; // for fast scrolling, small optimization
            owner.BeginInvokeOnMainThread (() => {
                // Checked again on the main thread, because AddDomain may run between queuing this
                // block and executing it.
                if (token.IsCancellationRequested)
                    return;
                callback (v);
            });
        }
    }

    /// <summary>
    /// - **A** - class that handles <c>NSDraggingDestination</c>
    /// </summary>
    public sealed class OutlineHelper<A> where A : NSObject , DockingPaneToken
    {
        readonly A view;

        StoreScope promise;
        /// <summary>
        /// Kept from LoadActivity as the start point of the drag threshold; UncheckQueue reads it
        /// only while dragPending is true.
        /// </summary>
        NSEvent mouseDownEvent;
        bool dragPending;

        FormType dropTarget;
        Action dropAction;
        string[] draggedFiles;

        public OutlineHelper (A a)
        {
            view = a;
            ((DockingPaneToken)a).RegisterForDraggedTypes (new string [] { NSPasteboard.NSFilenamesType });
        }

        /// <summary>
        /// Must precede UncheckQueue: it arms the pending drag and stores the event and promise the
        /// drag uses.
        /// </summary>
        public void LoadActivity (NSEvent a, StoreScope b)
        {
            dragPending = true;
            mouseDownEvent = a;
            promise = b;
        }

        /// <summary>
        /// Starts a drag only once the pointer is more than 20 points from the mouse-down on either
        /// axis, and returns true only then. Example: mouse-down at (100,100), now at (115,125):
        /// yDist 25 exceeds 20, so a 32×32 drag image frame is placed with its origin at (99,109).
        /// </summary>
        public bool UncheckQueue (NSEvent a)
        {
            if (dragPending) {
                var p1 = ((DockingPaneToken)view).ConvertPointFromView (mouseDownEvent.LocationInWindow, null);
                var p2 = ((DockingPaneToken)view).ConvertPointFromView (a.LocationInWindow, null);
                var xDist = Math.Abs (p2.X - p1.X);
                var yDist = Math.Abs (p2.Y - p1.Y);
                if (xDist > 20 || yDist > 20) {
                    // Cleared before dragging so later moves in the same gesture cannot start a
                    // second drag.
                    dragPending = false;
                    var p = p2;
                    var frame = new CGRect {
                        Location = new CGPoint (p.X - 16, p.Y - 16),
                        Size = new CGSize (32, 32)
                    };
                    ((DockingPaneToken)view).SetDraggingSourceOperationMask (NSDragOperation.Copy, false);
                    var xx = ((DockingPaneToken)view).DragPromisedFilesOfTypes (new [] { MemoryDesigner.PublishResource (331) }, frame, (NSObject)view, true, a);
                    return true;
                }
            }
            return false;
        }

        public void UpdateMethod (NSEvent a)
        {
            // Disarms a pending drag, so a press and release without enough movement never starts
            // one.
            dragPending = false;
        }

        public string[] TestBuilder (NSUrl a)
        {
            // The promise created at LoadActivity builds the files under the destination and
            // returns their names.
            return promise.BuildDisk (a);
        }

        public void DisposePackage (NSImage a, CGPoint b) { }

        public void NavigateDisk (NSImage a, CGPoint b) { }

        public void FreeDevice (NSImage a, CGPoint b, NSDragOperation d)
        {
            // Lets the promise finish its work, then drops it; a new LoadActivity is needed before
            // the next drag.
            promise.ToggleRegistry ();
            promise = null;
        }

        /// <summary>
        /// Overrides Filename Promiser, prevents Symlink error
        /// </summary>
        public bool FreeBitmap {
            get {
                return true;
            }
        }

        public NSDragOperation AttachClient (NSDraggingInfo a, FormType b)
        {
            // Stores the target for later JoinSelection and CloseConfig calls; filenames are read
            // only when the pasteboard's property list is an NSArray.
            dropTarget = b;
            var c = a.DraggingPasteboard.GetPropertyListForType (NSPasteboard.NSFilenamesType);
            if (c is NSArray)
                draggedFiles = NSArray.FromArray<NSString> (c as NSArray).Select (s => s.ToString ()).ToArray ();
          
            return JoinSelection (a);
        }

        public NSDragOperation CloneToolbox (NSDraggingInfo a)
        {
            return JoinSelection (a);
        }

        public void UpdateFunction (NSDraggingInfo a)
        {
            // fired when dragging is cancelled 
            dropTarget = null;
            draggedFiles = null;            
        }

        /// <summary>
        /// Accepts a copy only when filenames exist and the target approves them, recording the
        /// target's DeleteBitmap as the action to run on drop; otherwise it clears the action and
        /// refuses.
        /// </summary>
        NSDragOperation JoinSelection (NSDraggingInfo a)
        {
            if (draggedFiles != null) {
                if (dropTarget.QuoteBookmark (draggedFiles)) {
                    dropAction = dropTarget.DeleteBitmap;
                    return NSDragOperation.Copy;
                }
            }
            dropAction = null;
            return NSDragOperation.None;
        }

        /// <summary>
        /// Runs the action chosen by the last JoinSelection; the return value reports whether a
        /// drop was accepted.
        /// </summary>
        public bool CloseConfig (NSDraggingInfo a)
        {
            dropAction?.Invoke ();
            return dropAction != null;
        }
    }

#region NSView Extensions

    public static class NSViewExtensions
    {
        /// <summary>
        /// Returns a <c>A</c> by searching recursively upwards amongst <c>this</c>'s Superviews
        /// </summary>
        public static A IncreaseFile<A> (this NSView view) where A : NSView
        {
            // Starts at the superview, so the view itself is never returned even if it is an A;
            // reaching a view without a superview returns null.
            if (view.Superview == null)
                return null;
            var xc = view.Superview as A;
            if (xc != null)
                return xc;
            return view.Superview.IncreaseFile<A> ();
        }
    }

#endregion
}
