using System;
using AppKit;
using Foundation;

namespace merged;

[Register ("LoadingScreen")]
public sealed class QueueTree : NSView
{
   public QueueTree(IntPtr a) : base (a)
    {
       ToggleRegistry ();
    }

    [Export ("initWithCoder:")]
    public QueueTree (NSCoder a) : base (a)
    {
       ToggleRegistry ();
    }

    void ToggleRegistry()
    {
       
    }
}
