using System;
using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// A dialog opened from the licence window (create account, reset password): ConnectStore
    /// shows it modally and raises windowHeader once it has been closed.
    /// </summary>
    public class ChildDialog : PackageOptions
    {
        public event ContextEventArgs windowHeader = delegate { };

        public ChildDialog(IntPtr handle) : base(handle)
        {
        }

        public ChildDialog(NSCoder coder) : base(coder)
        {
        }

        public ChildDialog(string windowNibName) : base(windowNibName)
        {
        }

        /// <summary>
        /// The parent is not used: the dialog runs as its own modal window.
        /// </summary>
        public void ConnectStore(NSWindow parent)
        {
            QuoteNode();
            windowHeader();
        }
    }
}
