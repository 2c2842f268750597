using System;

using Foundation;
using AppKit;

namespace merged
{
    [Register("iCloudBackupExistsController")]
    public sealed class PageStream : PackageOptions, DriveDictionary
    {
        private string name;
        private string root;
        private IconList result;
        private Predicate<string> validator;
        private NSButton replaceButton;
        private NSTextField invalidLabel;
        private NSTextField folderField;

        public PageStream(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PageStream(NSCoder coder) : base(coder)
        {
        }

        public PageStream() : base(MemoryDesigner.PublishResource(139186))
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Revalidates on every edit. This is hooked here because the outlets are connected by
            // now.
            txtFolder.Changed += OnFolderChanged;
        }



        /// <summary>
        /// Returns the Result set by whichever button ran. newName is the field text read back
        /// after UpdateToolbox returns, not the Name property.
        /// </summary>
        public IconList SearchTextFile(string rootPath, string folderName, out string newName, Predicate<string> isValid)
        {
            Name = folderName;
            Root = rootPath;
            validator = isValid;
            string enteredName = "";
            SelectionTable.DeleteBitmap(() =>
            {
                UnregisterMenu.Title = MemoryDesigner.PublishResource(139223);
                txtFolder.StringValue = folderName;
                // Validates the prefilled name at once, so the Replace button and the invalid
                // label are right before any edit.
                ValidateFolderName();
            });
            UpdateToolbox();
            SelectionTable.DeleteBitmap(() => enteredName = txtFolder.StringValue);

            newName = enteredName;
            return Result;
        }

        public void CloneView()
        {
            ConnectRegistry();
        }

        private void ValidateFolderName()
        {
            string text = txtFolder.StringValue;
            bool valid = validator(text);
            // A rejected name disables Replace and shows the label. An accepted name does the
            // reverse.
            btnReplace.Enabled = valid;
            lblInvalid.Hidden = valid;
        }


        string Name
        {
            get { return name; }
            set { name = value; }
        }

        string Root
        {
            get { return root; }
            set { root = value; }
        }

        IconList Result
        {
            get { return result; }
            set { result = value; }
        }

        public ImageScope UnregisterMenu
        {
            get { return (ImageScope)Window; }
        }

        [Outlet]
        NSButton btnReplace
        {
            get { return replaceButton; }
            set { replaceButton = value; }
        }

        [Outlet]
        NSTextField lblInvalid
        {
            get { return invalidLabel; }
            set { invalidLabel = value; }
        }

        [Outlet]
        NSTextField txtFolder
        {
            get { return folderField; }
            set { folderField = value; }
        }

        [Action("CancelClicked:")]
        void CancelClicked(NSObject sender)
        {
            // Each action sets Result before CloneView so the caller can read it.
            Result = IconList.urlInitialized;
            CloneView();
        }

        [Action("RenameClicked:")]
        void RenameClicked(NSObject sender)
        {
            // Rename and Resume report the same result value. Only Rename copies the field text
            // into Name.
            Name = txtFolder.StringValue;
            Result = IconList.userDataHandle;
            CloneView();
        }


        [Action("ReplaceClicked:")]
        void ReplaceClicked(NSObject sender)
        {
            Result = IconList.childOutput;
            CloneView();
        }

        [Action("ResumeClicked:")]
        void ResumeClicked(NSObject sender)
        {
            Result = IconList.userDataHandle;
            CloneView();
        }

        /// <summary>
        /// Nulling after Dispose makes a repeat call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (lblInvalid != null)
            {
                lblInvalid.Dispose();
                lblInvalid = null;
            }

            if (btnReplace != null)
            {
                btnReplace.Dispose();
                btnReplace = null;
            }

            if (txtFolder != null)
            {
                txtFolder.Dispose();
                txtFolder = null;
            }
        }

        void OnFolderChanged(object sender, EventArgs e)
        {
            ValidateFolderName();
        }
    }

}
