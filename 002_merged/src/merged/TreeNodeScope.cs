using System;
using ObjCRuntime;
using Foundation;
using AppKit;

namespace merged
{
    [Register("SelectableHead")]
    public sealed class TreeNodeScope : NSView
    {
        /// <summary>
        /// Used when the native side creates the view.
        /// </summary>
        public TreeNodeScope(IntPtr handle) : base(handle)
        {
            OnInitialized();
        }

        /// <summary>
        /// Used when loading from a nib; both constructors run OnInitialized.
        /// </summary>
        [Export("initWithCoder:")]
        public TreeNodeScope(NSCoder coder) : base(coder)
        {
            OnInitialized();
        }

        private void OnInitialized()
        {
        }
    }
}
