/*
 * Sets up a read-only, selectable view with no drawn background and a pointing-hand cursor over
 * links. Any link click is passed to the lockCollection callback, whichever link it was.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
    [Register("MetadataTextView")]
	public sealed class Bitmap : ResourceService
	{
		public Action lockCollection;

        #region Constructors

        // Called when created from unmanaged code
        public Bitmap(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public Bitmap(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public Bitmap()
        {
            Initialize();
        }

        /// <summary>
        /// All three constructors call this, so the view is set up the same way whether native
        /// code, a XIB file or managed code creates it.
        /// </summary>
        void Initialize()
        {
			Editable = false;
			DrawsBackground = false;
			Selectable = true;
            LinkTextAttributes = new NSDictionary(NSStringAttributeKey.Cursor, NSCursor.PointingHandCursor);
        }
        #endregion

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }

        public override void ClickedOnLink (NSObject link, nuint charIndex)
		{
            // Copying the field first means the null check and the call see the same delegate; the
            // link and charIndex are not passed on.
            var lockCollection = this.lockCollection;
            if (lockCollection != null)
            {
                lockCollection();
            }
		}

		public void RemoveDomain()
		{
			DisposePackage(true, false);
		}
    }
}
