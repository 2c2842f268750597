using System;
using AppKit;
using CoreGraphics;
using ExifLib;
using Foundation;

[Register("OverviewTabViewItem")]
public sealed class VectorToken : NSView
{
    /// <summary>
    /// Both the native-handle and nib-decoding constructors call Initialize so every instance gets
    /// the same setup.
    /// </summary>
    public VectorToken(IntPtr a)
        : base(a)
    {
        Initialize();
    }

    [Export("initWithCoder:")]
    public VectorToken(NSCoder a)
        : base(a)
    {
        Initialize();
    }

    private void Initialize()
    {
    }
}
