/*
 * Window controller whose window comes from a nib and whose two outlet buttons forward clicks to
 * two public delegate fields. AwakeFromNib attaches the click handlers once the outlets are
 * connected. Contact clicks invoke outputPosition and learn-more clicks invoke idID, with no null
 * check. Both fields must therefore be assigned before either button can be clicked.
 */
namespace merged {
  using System;
  using Foundation;
  using AppKit;
  using System.Runtime.InteropServices;

  [Register("SpecialistDataServicesWindowController")]
  public sealed class AspectAttribute : merged.PackageOptions {
    private AppKit.NSButton contactUsButton;
    private AppKit.NSButton learnMoreButton;
    public merged.FunctionAttribute outputPosition;
    public merged.FunctionAttribute idID;
    public AspectAttribute (IntPtr handle) : base (handle)
    {
    }

    [Export("initWithCoder:")]
    public AspectAttribute (NSCoder coder) : base (coder)
    {
    }

    /// <summary>
    /// Loads the window from the nib whose name MemoryDesigner.PublishResource returns for this id.
    /// </summary>
    public AspectAttribute () : base (MemoryDesigner.PublishResource(139129))
    {
    }

    #pragma warning disable 108,114
    [Outlet]
    private AppKit.NSButton btnContactUs {
    #pragma warning restore 108,114
      get {
        return this.contactUsButton;
      }
      set {
        this.contactUsButton = value;
      }
    }
    #pragma warning disable 108,114
    [Outlet]
    private AppKit.NSButton btnLearnMore {
    #pragma warning restore 108,114
      get {
        return this.learnMoreButton;
      }
      set {
        this.learnMoreButton = value;
      }
    }
    public override void AwakeFromNib()
    {
      base.AwakeFromNib();
      // Outlets are only connected after the nib loads, so the handlers are attached here rather
      // than in a constructor.
      this.btnContactUs.Activated += new System.EventHandler(this.OnContactUsClicked);
      this.btnLearnMore.Activated += new System.EventHandler(this.OnLearnMoreClicked);
    }
    /// <summary>
    /// Direct cast, so it throws InvalidCastException if the nib's window is not an
    /// ActivatorSettings.
    /// </summary>
    public merged.ActivatorSettings UnregisterMenu {
      get {
        return (merged.ActivatorSettings)base.Window;
      }
    }
    /// <summary>
    /// Disposes each connected button and clears its outlet; the null checks let it run when an
    /// outlet was never connected or was already released.
    /// </summary>
    private void ReleaseDesignerOutlets ()
    {
      if (null != this.btnLearnMore) {
        this.btnLearnMore.Dispose ();
        this.btnLearnMore = null;
      }
      if (null != this.btnContactUs) {
        this.btnContactUs.Dispose ();
        this.btnContactUs = null;
      }
    }

    private void OnContactUsClicked(object _, System.EventArgs __) {
      this.outputPosition();
    }

    private void OnLearnMoreClicked(object _, System.EventArgs __) {
      this.idID();
    }
  }
}
