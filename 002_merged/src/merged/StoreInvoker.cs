using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Interface Builder creates this view by the registered name; both constructors run
    /// Initialize, so setup placed there applies either way.
    /// </summary>
    [Register("AppViewTab")]
    public sealed class StoreInvoker : NSView
    {
        public StoreInvoker(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StoreInvoker(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            
        }
    }
}
