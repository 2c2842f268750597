using System;
using Foundation;
using AppKit;
using CoreAnimation;

namespace merged
{
    [Register("MessageViewItem")]
    public sealed class OptionsScope : NSView
    {
        #region Constructors

        /// <summary>
        /// Used when the native side creates the view.
        /// </summary>
        public OptionsScope(IntPtr handle) : base(handle)
        {
            OnInitialized();
        }

        /// <summary>
        /// Used when the view is loaded from a nib, so setup in OnInitialized runs either way.
        /// </summary>
        [Export("initWithCoder:")]
        public OptionsScope(NSCoder coder) : base(coder)
        {
            OnInitialized();
        }

        #endregion

        private void OnInitialized()
        {

        }
    }
}
