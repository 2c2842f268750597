using System;
using AppKit;
using CoreGraphics;
using Foundation;
using merged;

[Register("SleepyiCloudController")]
public sealed class ConfigTree : PackageOptions
{
    [Outlet]
    private NSButton btnContact { get; set; }

    [Outlet]
    private NSProgressIndicator pbC { get; set; }

    public new NSWindow Window => base.Window;

    /// <summary>
    /// An empty delegate is attached so raising the event never needs a null check.
    /// </summary>
    public event Action QuoteConfig = delegate
    {
    };

    public ConfigTree(IntPtr a)
        : base(a)
    {
    }

    [Export("initWithCoder:")]
    public ConfigTree(NSCoder a)
        : base(a)
    {
    }

    public ConfigTree()
        : base("SleepyiCloud")
    {
    }

    public override void AwakeFromNib()
    {
        base.AwakeFromNib();
        // The indicator starts spinning as soon as the sheet loads and nothing shown here stops
        // it.
        pbC.StartAnimation(this);
        btnContact.Activated += OnContactActivated;
    }

    /// <summary>
    /// Disposes the outlets and clears them so later null checks skip them.
    /// </summary>
    private void ReleaseDesignerOutlets()
    {
        if (pbC != null)
        {
            pbC.Dispose();
            pbC = null;
        }
        if (btnContact != null)
        {
            btnContact.Dispose();
            btnContact = null;
        }
    }

    private void OnContactActivated(object a, EventArgs b)
    {
        // Subscribers decide how support is contacted.
        QuoteConfig();
    }
}
