using System;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Written from its callers: the expert mode file tree's pop-up menu (EmulatorContext): its
    /// items, which the controller enables, and an event a chosen item raises.
    /// </summary>
    [Register("FileTreeMenu")]
    public sealed class ServerLayout : NSMenu
    {
        public ServerLayout(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ServerLayout(NSCoder coder) : base(coder)
        {
        }

        public event Action ViewPlistClicked = delegate { };
        public event Action AddFileClicked = delegate { };
        public event Action ReplaceFileClicked = delegate { };
        public event Action DeleteFileClicked = delegate { };
        public event Action OpenFileClicked = delegate { };
        public event Action DeleteFolderClicked = delegate { };
        public event Action CopyIPABundleIdClicked = delegate { };

        [Outlet]
        public NSMenuItem AddFiles { get; set; }

        [Outlet]
        public NSMenuItem AddFile { get; set; }

        [Outlet]
        public NSMenuItem ReplaceFile { get; set; }

        [Outlet]
        public NSMenuItem DeleteFile { get; set; }

        [Outlet]
        public NSMenuItem OpenFile { get; set; }

        [Outlet]
        public NSMenuItem ViewPlist { get; set; }

        [Outlet]
        public NSMenuItem DeleteFolder { get; set; }

        [Outlet]
        public NSMenuItem CopyIPABundleId { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            ViewPlist.Activated += (sender, e) => ViewPlistClicked();
            AddFile.Activated += (sender, e) => AddFileClicked();
            ReplaceFile.Activated += (sender, e) => ReplaceFileClicked();
            DeleteFile.Activated += (sender, e) => DeleteFileClicked();
            OpenFile.Activated += (sender, e) => OpenFileClicked();
            DeleteFolder.Activated += (sender, e) => DeleteFolderClicked();
            CopyIPABundleId.Activated += (sender, e) => CopyIPABundleIdClicked();
        }
    }
}
