using System;
using AppKit;
using Foundation;
using EVDANOR;

namespace merged {
  sealed class StoreService : EVDANORCollectionViewCell {
    public readonly OptionsFactory ItemView = new OptionsFactory();
    public StoreService(IntPtr handle) : base(handle) {
      Initialize();
    }

    [Export ("initWithCoder:")]
    public StoreService (NSCoder coder) : base (coder)
      => Initialize();

    /// <summary>
    /// Skips Initialize, so ContentView is not replaced by the item view.
    /// </summary>
    public StoreService() : base() {
    }

    void Initialize() =>
      ContentView = ItemView.View;
  }
}
