using System;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's backup list (StreamScope's menuBackups outlet),
    /// which BitmapStack fills. NavigateDisk tells that no backup is selected.
    /// </summary>
    [Register("BackupMenu")]
    public sealed class SymbolTree : NSTableView
    {
        public SymbolTree(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SymbolTree(NSCoder coder) : base(coder)
        {
        }

        public bool NavigateDisk
        {
            get { return SelectedRow < 0; }
        }
    }
}
