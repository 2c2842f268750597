/*
 * Declares two interfaces that hand out Streams, a DiskService that adds a password, a pattern and
 * an in-progress flag to ProjectResolver, and two small enums. It also declares two docking pane
 * contracts. DockingPaneToken mirrors the AppKit NSView members for drag and drop and point
 * conversion, so it depends on the macOS binding types.
 */
using System;
using System.IO;

namespace merged
{
    public interface DiskOptions
    {
        /// <summary>
        /// Returns an IDisposable together with a string out value; the caller holds the disposable
        /// and is responsible for disposing it.
        /// </summary>
        IDisposable PublishResource(out string p0);
        Stream JoinCommand();
        /// <summary>
        /// Takes one input string and fills three strings through out parameters.
        /// </summary>
        void IncreaseFile(string p0, out string p1, out string p2, out string p3);
    }

    public interface DiskScope
    {
        void IncreaseFile();
        Stream PublishResource();
    }

    public interface DiskService : ProjectResolver
    {
        string Password { get; }
        bool AllowIfInProgress { get; }
        string Pattern { get; }
    }

    public enum DiskSet
    {
        urlInitialized,
        userDataHandle
    }

    public enum DiskStack
    {
        urlInitialized,
        userDataHandle,
        childOutput
    }

    public interface DockingPaneList
    {
        NetworkEditor menu { get; }
        TemplateContext screen { get; }
        void LoadActivity(int p0);
    }

    public interface DockingPaneToken
    {
        /// <summary>
        /// The parameter names and types follow the AppKit NSView methods of the same names.
        /// </summary>
        CoreGraphics.CGPoint ConvertPointFromView(CoreGraphics.CGPoint aPoint, AppKit.NSView aView);
        void SetDraggingSourceOperationMask(AppKit.NSDragOperation mask, bool isLocal);
        bool DragPromisedFilesOfTypes(string[] typeArray, CoreGraphics.CGRect aRect, Foundation.NSObject sourceObject, bool slideBack, AppKit.NSEvent theEvent);
        void RegisterForDraggedTypes(string[] newTypes);
    }
}
