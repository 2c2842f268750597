/*
 * Drives a permissions screen around a data folder. DetachConnection checks whether that folder
 * and its parent can be read and, when access is denied, queues HandleAccessDenied through
 * SelectionTable.DeleteBitmap. AwakeFromNib fills the labels from resource strings combined with
 * the app name, wires two link controls and two buttons, and on OS version 13.0 or later swaps in
 * a different image and step texts. The name and scope reach the instance only through the third
 * constructor, which loads the XIB named by a resource lookup.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using norbera.logger;
using Action = System.Action;
using OptionsLoader = norbera.AppKit.OptionsLoader;

namespace merged
{
    [Register("BackupPermissionsController")]
    public sealed class ConnectionFactory : PackageOptions, SymbolScope
    {
        /// <summary>
        /// Set only by the scope-and-name constructor, so after either XIB constructor it is null
        /// and AwakeFromNib concatenates it as an empty string.
        /// </summary>
        string appName;
        StreamScope parentScope;

        #region Constructors

        // Called when created from unmanaged code
        public ConnectionFactory(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ConnectionFactory(Foundation.NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public ConnectionFactory(StreamScope scope, string name) : base(MemoryDesigner.PublishResource(145109))
        {
            parentScope = scope;
            appName = name;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when reading or creating the folder at BookmarkConverter.idHandle
        /// throws UnauthorizedAccessException, after the denied-access handling has been queued.
        /// Every other path returns false, and any other exception escapes to the caller.
        /// </summary>
        public bool DetachConnection()
        {
            DirectoryInfo dataFolder = new DirectoryInfo(BookmarkConverter.idHandle);

            try
            {
                // The parent's file list is discarded; the call exists so that missing read
                // permission surfaces as UnauthorizedAccessException.
                if (dataFolder.Parent.Exists)
                {
                    // INFO: APP HAS PERMISSION TO READ IMAGES
                    System.IO.FileInfo[] files = dataFolder.Parent.GetFiles();
                }
                if (!dataFolder.Exists)
                {
                    // A regular file already at that path would block creating the folder, so the
                    // method returns false without trying.
                    if (new System.IO.FileInfo(BookmarkConverter.idHandle).Exists)
                    {
                        return false;
                    }
                    dataFolder.Create();
                }

                // Listing the folder's own files is the same probe; reaching the return means
                // access succeeded.
                System.IO.FileInfo[] files2 = dataFolder.GetFiles();
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                SearchTextFile();
                return true;
            }
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Set the window title
            Subtitle.StringValue = appName + MemoryDesigner.PublishResource(144082);

            InfoTwo.StringValue =  MemoryDesigner.PublishResource(144165)+ appName + MemoryDesigner.PublishResource(2222);

            string stepOneLink = MemoryDesigner.PublishResource(144309);
            // The link text is the UpdateFunction output followed by a resource string. The
            // handler ignores its argument and passes the captured stepOneLink to
            // ControlDictionary.DeleteBitmap.
            StepOneLinkyClick.UncheckEditor(ActivityProvider.UpdateFunction(false, false, true, MemoryDesigner.PublishResource(774)) + MemoryDesigner.PublishResource(144455), true, null);
            StepOneLinkyClick.managerAvailable += _ => ControlDictionary.DeleteBitmap(stepOneLink);

            PrivacyInfoLinkyClick.UncheckEditor(ActivityProvider.UpdateFunction(false, false, true, MemoryDesigner.PublishResource(774)) + MemoryDesigner.PublishResource(144597), true, null);
            PrivacyInfoLinkyClick.managerAvailable += OnPrivacyInfoClicked;

            ContinueButton.Activated += OnContinueClicked;
            RestartButton.Activated += OnRestartClicked;

            // In AppKit this sets the key that triggers the button from the keyboard.
            RestartButton.KeyEquivalent = MemoryDesigner.PublishResource(1551);

            // On macOS 13 and later, show the updated image and step texts
            if (OptionsLoader.urlInitialized >= new Version(13, 0))
            {
                // The image bytes come from IconStream.AddDomain and are wrapped in NSData.
                // NameInImage is emptied only on this branch.
                BackupPermissionsImage.Image = new NSImage(Foundation.NSData.FromArray(IconStream.AddDomain(MemoryDesigner.PublishResource(144853), MemoryDesigner.PublishResource(31435))));
                NameInImage.StringValue = "";
                StepTwo.StringValue = MemoryDesigner.PublishResource(144902) + appName + MemoryDesigner.PublishResource(2222);
                StepThree.StringValue = MemoryDesigner.PublishResource(144913);
                StepFour.StringValue = MemoryDesigner.PublishResource(145028);
            }
        }

        void OnRestartClicked(object sender, EventArgs e)
        {
            DeviceToken.aku.platform.FreeBitmap();
        }

        /// <summary>
        /// Typed access to the window; the cast throws InvalidCastException if the loaded window is
        /// not a FunctionSerializer.
        /// </summary>
        public FunctionSerializer UnregisterMenu => (FunctionSerializer)base.Window;

        void OnContinueClicked(object sender, EventArgs e)
        {
            CloseDevice();
        }

        /// <summary>
        /// Queues HandleAccessDenied through SelectionTable.DeleteBitmap instead of calling it
        /// directly.
        /// </summary>
        public void SearchTextFile()
        {
            SelectionTable.DeleteBitmap(HandleAccessDenied);
        }

        [Outlet]
        AppKit.NSImageView BackupPermissionsImage { get; set; }

        [Outlet]
        AppKit.NSButton ContinueButton { get; set; }

        [Outlet]
        AppKit.NSTextField InfoTwo { get; set; }

        [Outlet]
        AppKit.NSTextField NameInImage { get; set; }

        [Outlet]
        ActivityProvider PrivacyInfoLinkyClick { get; set; }

        [Outlet]
        AppKit.NSButton RestartButton { get; set; }

        [Outlet]
        AppKit.NSTextField StepFour { get; set; }

        [Outlet]
        ActivityProvider StepOneLinkyClick { get; set; }

        [Outlet]
        AppKit.NSTextField StepThree { get; set; }

        [Outlet]
        AppKit.NSTextField StepTwo { get; set; }

        [Outlet]
        AppKit.NSTextField Subtitle { get; set; }

        /// <summary>
        /// Outlets are disposed and nulled only when set, so a repeated call skips them.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ContinueButton != null)
            {
                ContinueButton.Dispose();
                ContinueButton = null;
            }

            if (InfoTwo != null)
            {
                InfoTwo.Dispose();
                InfoTwo = null;
            }

            if (BackupPermissionsImage != null)
            {
                BackupPermissionsImage.Dispose();
                BackupPermissionsImage = null;
            }

            if (NameInImage != null)
            {
                NameInImage.Dispose();
                NameInImage = null;
            }

            if (PrivacyInfoLinkyClick != null)
            {
                PrivacyInfoLinkyClick.Dispose();
                PrivacyInfoLinkyClick = null;
            }

            if (RestartButton != null)
            {
                RestartButton.Dispose();
                RestartButton = null;
            }

            if (StepFour != null)
            {
                StepFour.Dispose();
                StepFour = null;
            }

            if (StepOneLinkyClick != null)
            {
                StepOneLinkyClick.Dispose();
                StepOneLinkyClick = null;
            }

            if (StepThree != null)
            {
                StepThree.Dispose();
                StepThree = null;
            }

            if (StepTwo != null)
            {
                StepTwo.Dispose();
                StepTwo = null;
            }

            if (Subtitle != null)
            {
                Subtitle.Dispose();
                Subtitle = null;
            }
        }

        void HandleAccessDenied()
        {
            QuoteNode();
        }

        /// <summary>
        /// The link argument is ignored; the target always comes from a fixed resource passed to
        /// ControlDictionary.QuoteBookmark.
        /// </summary>
        void OnPrivacyInfoClicked(string link)
        {
            ControlDictionary.QuoteBookmark(MemoryDesigner.PublishResource(145144));
        }
    }
}
