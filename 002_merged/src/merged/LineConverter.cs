using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Registered as DeviceRestore; the restore controller casts its Window to this type.
    /// </summary>
    [Register ("DeviceRestore")]
    public sealed class LineConverter : NSWindow
    {
        public LineConverter (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public LineConverter (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib(){
            base.AwakeFromNib ();
        }
    }
}
