using System;

using AppKit;
using Foundation;
using CoreGraphics;

namespace merged
{
    /// <summary>
    /// Registered as AppViewTab, the name interface files use rather than the class name.
    /// </summary>
    [Register("AppViewTab")]
    public sealed class MenuCollection : NSView
    {
        public MenuCollection(IntPtr handle) : base(handle)
        {
            Initialize();
        }

		[Export("initWithCoder:")]
        public MenuCollection(NSCoder coder) : base(coder)
        {
            Initialize();
		}

        void Initialize()
        {
        }
    }
}
