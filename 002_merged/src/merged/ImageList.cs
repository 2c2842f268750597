using System;
using CoreGraphics;
using AppKit;
using Foundation;

namespace merged
{
    [Register("LinkImage")]
    public sealed class ImageList : NSImageView
    {
        public ImageList(IntPtr handle) : base(handle)
        {
            // Starts with an empty handler so the event is not null after construction;
            // QuoteBookmark can still empty it, hence the null checks.
            urlInitialized = delegate { };
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageList(NSCoder coder) : base(coder)
        {
            urlInitialized = delegate { };
            Initialize();
        }
        public ImageList() : base()
        {
            urlInitialized = delegate { };
            Initialize();
        }

        [Export("initWithFrame:")]
        public ImageList(CGRect frame) : base(frame)
        {
            urlInitialized = delegate { };
            Initialize();
        }
		public event ContextEventArgs urlInitialized;

        void Initialize()
		{
        }

		public override void ResetCursorRects()
		{
			// The pointing-hand cursor covers the whole bounds only while enabled.
			if (Enabled)
				AddCursorRect(Bounds, NSCursor.PointingHandCursor);
			else
				RemoveCursorRect(Bounds, NSCursor.PointingHandCursor);
		}

        private bool handlingMouseDown = false;
        public override void MouseDown(NSEvent theEvent)
        {
            // A nested MouseDown during the handler goes to the base class instead of raising the
            // event again.
            if (handlingMouseDown)
            {
                base.MouseDown(theEvent);
                return;
            }

            handlingMouseDown = true;
            if (Enabled)
            {
                if (urlInitialized != null)
                    urlInitialized();
            }
            handlingMouseDown = false;
        }

        public override bool BecomeFirstResponder()
        {
            return base.BecomeFirstResponder();
        }

        public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				// Refreshes the cursor rects so the cursor follows the new enabled state.
				ResetCursorRects();
			}
		}

        public void QuoteBookmark()
        {
            if (urlInitialized != null)
            {
                // Loops over a copy of the handler list, so removing handlers inside the loop is
                // allowed. Every handler goes, including the empty one, which leaves the event
                // null.
                foreach (ContextEventArgs nextHandler in urlInitialized.GetInvocationList())
                {
                    urlInitialized -= nextHandler;
                }
            }
        }
	}
}
