/*
 * Defines a view exposed to Objective-C under a registered name, which holds a label outlet and
 * shows a pointing-hand cursor anywhere over its area.
 */
using System;
using AppKit;
using Foundation;


namespace merged
{
    [Register("AttachmentCollectionItem")]
    public sealed class ComponentAttribute : NSView
    {
        AssistantQueue urlInitialized;

        public ComponentAttribute(IntPtr a) : base(a)
        {
            JoinCommand();
        }

        [Export("initWithCoder:")]
        public ComponentAttribute(NSCoder a) : base(a)
        {
            JoinCommand();
        }

        [Outlet]
        public AssistantQueue tvName
        {
            get => urlInitialized;
            set => urlInitialized = value;
        }

        /// <summary>
        /// Disposes the label and clears the reference, so a repeated call finds null and does
        /// nothing.
        /// </summary>
        private void PublishResource()
        {
            if (tvName != null)
            {
                tvName.Dispose();
                tvName = null;
            }
        }

        void JoinCommand()
        {
        }
        public override void ResetCursorRects()
        {
            base.ResetCursorRects();
            // Bounds spans the whole view, so the hand cursor covers every point inside it.
            AddCursorRect(Bounds, NSCursor.PointingHandCursor);
        }
    }
}
