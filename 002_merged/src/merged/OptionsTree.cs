using CoreGraphics;
using Foundation;

namespace merged
{
    /// <summary>
    /// Drag and drop members matching those on an NSView, so callers can stay off the concrete
    /// view.
    /// </summary>
    public interface OptionsTree
    {
        CGPoint ConvertPointFromView(CGPoint aPoint, AppKit.NSView aView);
        void SetDraggingSourceOperationMask(AppKit.NSDragOperation mask, bool isLocal);
        bool DragPromisedFilesOfTypes(string[] typeArray, CGRect aRect, NSObject sourceObject, bool slideBack, AppKit.NSEvent theEvent);
        void RegisterForDraggedTypes(string[] newTypes);
    }
}
