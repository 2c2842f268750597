using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// The Objective-C name registered here, not the C# class name, is what the nib refers to, so
    /// renaming it breaks loading.
    /// </summary>
    [Register("SpecialistDataServicesWindow")]
    public sealed class ActivityHelper : NSWindow
    {
        public ActivityHelper(IntPtr handle) : base(handle)
        {
            
        }

        [Export("initWithCoder:")]
        public ActivityHelper(NSCoder coder) : base(coder)
        {
            
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
