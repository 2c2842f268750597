/*
 * Drag-and-drop helper for an AppKit view of type A, acting both as a source of promised files and
 * as a target for file drops. The view forwards its mouse and dragging callbacks here: a
 * mouse-down arms a drag that starts only after the pointer moves more than 20 points, the
 * promised files come from the StoreScope recorded at mouse-down, and on drop the IconHelper given
 * at drag entry decides whether to accept the dragged paths. State stored by one callback is read
 * by the next, so they must arrive in the order AppKit delivers them.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    public sealed class StubLoader<A> where A : NSObject, ReferenceDesigner
    {
        #region Members

        private readonly A _view;
        private StoreScope _dragSource;
        private NSEvent _mouseDownEvent;
        private bool _dragPending;
        private IconHelper _dropTarget;
        private Action _dropAction;
        private string[] _draggedFiles;

        #endregion

        public StubLoader(A view)
        {
            _view = view;
            // Only drags carrying filenames reach the drop-target methods below.
            view.RegisterForDraggedTypes(new string[] { (string)NSPasteboard.NSFilenamesType });
        }

        #region Drag Source

        public void ToggleRegistry(NSEvent theEvent, StoreScope source)
        {
            _dragPending = true;
            _mouseDownEvent = theEvent;
            _dragSource = source;
        }

        /// <summary>
        /// Converts both window points into view coordinates and starts the drag once either axis
        /// moves more than 20 points; a move of 25 right and 3 up starts it, exactly 20 does not.
        /// The 32x32 rect centres the drag image on the pointer. Returns true only when a drag
        /// starts, and disarms so one gesture starts at most one drag.
        /// </summary>
        public bool ToggleRegistry(NSEvent theEvent)
        {
            if (_dragPending)
            {
                CGPoint start = _view.ConvertPointFromView(_mouseDownEvent.LocationInWindow, null);
                CGPoint current = _view.ConvertPointFromView(theEvent.LocationInWindow, null);
                double dx = Math.Abs((double)(current.X - start.X));
                double dy = Math.Abs((double)(current.Y - start.Y));
                if (dx > 20d || dy > 20d)
                {
                    _dragPending = false;
                    var dragRect = new CGRect(
                        new CGPoint(current.X - (nfloat)16, current.Y - (nfloat)16),
                        new CGSize(32f, 32f));
                    _view.SetDraggingSourceOperationMask(NSDragOperation.Copy, false);
                    _view.DragPromisedFilesOfTypes(
                        new string[] { PartitionFactory.ToggleRegistry(333) },
                        dragRect,
                        _view,
                        true,
                        theEvent);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A mouse-up before the pointer moved far enough cancels the armed drag.
        /// </summary>
        public void fng(NSEvent theEvent)
        {
            _dragPending = false;
        }

        /// <summary>
        /// Delegated to the StoreScope recorded at mouse-down, which returns the names for the drop
        /// destination.
        /// </summary>
        public string[] ToggleRegistry(NSUrl dropDestination)
        {
            return _dragSource.BuildDisk(dropDestination);
        }

        public void ToggleRegistry(NSImage image, CGPoint screenPoint)
        {
        }

        public void BuildDisk(NSImage image, CGPoint screenPoint)
        {
        }

        public void ToggleRegistry(NSImage image, CGPoint screenPoint, NSDragOperation operation)
        {
            // Notifies the source that the drag ended, then forgets it so a later drag needs a new
            // mouse-down.
            _dragSource.ToggleRegistry();
            _dragSource = null;
        }

        public bool IgnoreModifierKeysWhileDragging => true;

        #endregion

        #region Drop Target

        /// <summary>
        /// Records the target and the dragged paths, which fnh clears when the drag leaves.
        /// </summary>
        public NSDragOperation ToggleRegistry(NSDraggingInfo info, IconHelper target)
        {
            _dropTarget = target;
            NSObject list = info.DraggingPasteboard.GetPropertyListForType((string)NSPasteboard.NSFilenamesType);
            if (list is NSArray array)
            {
                _draggedFiles = NSArray.FromArray<NSString>(array)
                    .Select(path => path.ToString())
                    .ToArray();
            }

            return UpdateDragOperation(info);
        }

        public NSDragOperation ToggleRegistry(NSDraggingInfo info)
        {
            return UpdateDragOperation(info);
        }

        public void fnh(NSDraggingInfo info)
        {
            _dropTarget = null;
            _draggedFiles = null;
        }

        /// <summary>
        /// Returns Copy only when paths are known and the target accepts them, remembering the
        /// target's BuildDisk for fni; otherwise it returns None and clears the action so a drop
        /// does nothing.
        /// </summary>
        private NSDragOperation UpdateDragOperation(NSDraggingInfo info)
        {
            if (_draggedFiles != null && _dropTarget.ToggleRegistry(_draggedFiles))
            {
                _dropAction = _dropTarget.BuildDisk;
                return NSDragOperation.Copy;
            }

            _dropAction = null;
            return NSDragOperation.None;
        }

        public bool fni(NSDraggingInfo info)
        {
            // Runs the action chosen by the last UpdateDragOperation and returns true only if one
            // was set.
            Action action = _dropAction;
            action?.Invoke();
            return _dropAction != null;
        }

        #endregion
    }
}
