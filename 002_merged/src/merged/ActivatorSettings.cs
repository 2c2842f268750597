/*
 * Cocoa window type registered under an Objective-C name, created from a native handle or nib
 * coder, adding nothing beyond its base.
 */
namespace merged {
  using Foundation;
  using System;

  [Register("SpecialistDataServicesWindow")]
  public sealed class ActivatorSettings : AppKit.NSWindow {
    public ActivatorSettings(IntPtr handle) : base(handle) {
    }

    [Export("initWithCoder:")]
    public ActivatorSettings(NSCoder coder) : base(coder) {
    }

    public override void AwakeFromNib() {
      base.AwakeFromNib();
    }
  }
}
