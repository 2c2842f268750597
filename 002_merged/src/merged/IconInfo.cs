/*
 * Table cell view whose outlets (title field, icon, icon size constraints and a progress
 * indicator) are filled from a ProcessEventArgs row item by UncheckEditor, which the table
 * delegate calls for each row it shows. A row without an action is drawn in the disabled text
 * color. A row flagged as loading shows a spinning indicator and a dimmed icon.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    /// <summary>
    /// Registered under this Objective-C name so that a nib can create the view.
    /// </summary>
    [Register("PreviewTabListItem")]
    public sealed class IconInfo : NSView
    {
        private NSTextField urlInitialized;

        private NSImageView userDataHandle;

        private NSLayoutConstraint childOutput;

        private NSLayoutConstraint idHandle;

        private NSProgressIndicator managerAvailable;

        /// <summary>
        /// All three constructors end in AddDomain, which has no body.
        /// </summary>
        public IconInfo(IntPtr a)
            : base(a)
        {
            AddDomain();
        }

        [Export("initWithCoder:")]
        public IconInfo(NSCoder a)
            : base(a)
        {
            AddDomain();
        }

        public IconInfo()
        {
            AddDomain();
        }

        [Outlet]
        private NSTextField lcfText
        {
            get
            {
                return urlInitialized;
            }

            set
            {
                urlInitialized = value;
            }
        }

        [Outlet]
        private NSImageView ivIcon
        {
            get
            {
                return userDataHandle;
            }

            set
            {
                userDataHandle = value;
            }
        }

        [Outlet]
        private NSLayoutConstraint ivWidth
        {
            get
            {
                return childOutput;
            }

            set
            {
                childOutput = value;
            }
        }

        [Outlet]
        private NSLayoutConstraint ivHeight
        {
            get
            {
                return idHandle;
            }

            set
            {
                idHandle = value;
            }
        }

        private void AddDomain()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public void UncheckEditor(ProcessEventArgs a)
        {
            lcfText.StringValue = a.urlInitialized;
            // Gray text marks a row that has no action, which matches the delegate's rule that
            // such rows cannot be selected.
            lcfText.TextColor = ((a.userDataHandle != null) ? NSColor.ControlText : NSColor.DisabledControlText);
            ivIcon.Image = a.childOutput;
            // Both constraints are set to 24 points on every call, the same size at which the
            // controller renders its icons.
            ivWidth.Constant = (ivHeight.Constant = 24f);
            // idHandle marks an action that is still loading: the spinner runs and the icon fades
            // to 40% opacity until a later call clears the flag.
            if (a.idHandle)
            {
                loading.StartAnimation(this);
                loading.Hidden = false;
                ivIcon.AlphaValue = 0.4f;
            }
            else
            {
                loading.StopAnimation(this);
                loading.Hidden = true;
                ivIcon.AlphaValue = 1f;
            }
        }

        [Outlet]
        private NSProgressIndicator loading
        {
            get
            {
                return managerAvailable;
            }

            set
            {
                managerAvailable = value;
            }
        }

        /// <summary>
        /// Disposes the progress indicator and clears its outlet.
        /// </summary>
        private void LoadActivity()
        {
            if (loading != null)
            {
                loading.Dispose();
                loading = null;
            }
        }
    }
}
