/*
 * An NSWindow subclass exposed to Objective-C under a registered name, with the handle and coder
 * constructors the runtime needs to create it from a nib.
 */
using System;
using Foundation;
using AppKit;

namespace AudioConverterApp
{
    [Register("SleepyiCloud")]
    public sealed class BookmarkManager : NSWindow
    {
        public BookmarkManager(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BookmarkManager(NSCoder coder)
            : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
