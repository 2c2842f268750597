/*
 * A generic Cocoa view controller drives a ProjectContext view: it switches an attachment progress
 * display on the main thread and fills the view from a DockingPaneList, using three lambdas that
 * work on items of type A. Two NSView subclasses are registered under Objective-C names alongside
 * it, and one of them passes right mouse clicks to subscribers held in a lock-free event. Every
 * constructor of the three classes calls an Initialize method that is empty.
 */
using norbera.presenter;

using System;

using System.Collections.Generic;

using System.Threading;

using AppKit;

using Foundation;



namespace merged
{
    public sealed class TemplateDesigner<A> : NSViewController, DeploymentEditor, ServerResolver, EmulatorType where A: DataViewModel, ComponentTree
    {

        public TemplateDesigner(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TemplateDesigner(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TemplateDesigner() : base(MenuScope.ResolveTextFile(112724), NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public ProjectContext HideGroup
        {
            get { return (ProjectContext)View; }
        }

        public void DisableFunction(bool a, AspectScope b) {
            // All view changes run inside this main-thread block. When a is true, the progress
            // value resets to 0 and the text comes from MenuScope.ResolveTextFile(112736);
            // otherwise the text is emptied. The callback b runs last, with null, and only if it
            // is non-null.
            InvokeOnMainThread(() => {
             HideGroup.set_AttachmentCount(a);
             if (HideGroup.get_AttachmentCount()) {
                 HideGroup.get_AttachmentProgress().set_IntValue(0);
             }
             HideGroup.set_AttachmentProgressText(HideGroup.get_AttachmentCount() ? MenuScope.ResolveTextFile(112736) : "");
             b?.Invoke(null);
            });
        }
        DeviceFactory previewDelegate;
        public DeviceFactory nativeShowOverride { get { return previewDelegate; } set { previewDelegate = value; } }

        public void EditProject(DockingPaneList a)
        {
            ProjectContext view = null;
            // InvokeOnMainThread waits for the lambda to finish, so view is assigned before the
            // next line reads it.
            InvokeOnMainThread(() => view = HideGroup);
            view.cio.attr = a.get_attributes();
            // The last lambda clears selected on each A item. It returns true when the item has at
            // least one attachment or a non-empty message.
            view.DeleteLine(DriveCollection.ResolveTextFile<A, DataViewModel>(() => a.UncheckPlugin(AspectSite.ResolveTextFile(typeof(A))), obj => obj as A, obj => {
                A attachable = obj as A;
                attachable.selected = false;
                return (attachable.get_Attachments() != null && attachable.get_Attachments().Count > 0) || (attachable.get_Message() != null && attachable.get_Message().Length > 0);
            }));
        }

        public bool SplitCommand(DVMTagAttribute a)
        {
            // This is the same tag that EditProject passes to UncheckPlugin, so it matches only
            // requests for this controller's A type.
            return a == AspectSite.ResolveTextFile(typeof(A));
        }

        public string ResolveTextFile
        {
            get { return MenuScope.ResolveTextFile(112689); }
        }

        
    }


    [Register("PreviewHolder")]
    sealed class StubToken : NSView
    {
        Action<NSEvent> rightMouseDownHandler;

        public StubToken(IntPtr handle) : base(handle)
        {
            // The handler starts as an empty delegate, so RightMouseDown can call it before anyone
            // subscribes.
            rightMouseDownHandler = event_ => { };
            Initialize();
        }

        [Export("initWithCoder:")]
        public StubToken(NSCoder coder) : base(coder)
        {
            rightMouseDownHandler = event_ => { };
            Initialize();
        }

        public event Action<NSEvent> ResolveTextFile {
            add {
                Action<NSEvent> oldValue, newValue;
                // This loop retries until no other thread has replaced the handler between the
                // read and the swap, so concurrent subscriptions are not lost. The remove accessor
                // below works the same way.
                do
                {
                    oldValue = rightMouseDownHandler;
                    newValue = (Action<NSEvent>)Delegate.Combine(oldValue, value);
                } while (Interlocked.CompareExchange(ref rightMouseDownHandler, newValue, oldValue) != oldValue);
            }
            remove {
                Action<NSEvent> oldValue, newValue;
                do
                {
                    oldValue = rightMouseDownHandler;
                    newValue = (Action<NSEvent>)Delegate.Remove(oldValue, value);
                } while (Interlocked.CompareExchange(ref rightMouseDownHandler, newValue, oldValue) != oldValue);
            }
        }

        private void Initialize()
        {
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            // Every subscriber receives the click. The base RightMouseDown is not called.
            rightMouseDownHandler(theEvent);
        }
    }

    [Register("EVDANORImagePreviewerViewItemContent")]
    public sealed class MethodDesigner : NSView
    {
        public MethodDesigner(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MethodDesigner(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }

}
