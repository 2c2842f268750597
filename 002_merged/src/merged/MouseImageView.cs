/*
 * Provides an image view and a text field that never respond to the mouse: neither takes
 * first-mouse clicks or focus, and their hit testing rejects every point. Both are registered
 * under Objective-C names so nib files can create them, with constructors for a native handle and
 * for unarchiving.
 */
using AppKit;
using System;
using Foundation;
using CoreGraphics;

namespace merged
{
	[Register("BleedMouseImage")]
    public sealed class SolutionStream : NSImageView
    {
		public SolutionStream(IntPtr a) : base(a)
        {            
            IncreaseFile();
        }

        [Export("initWithCoder:")]
        public SolutionStream(NSCoder a) : base(a)
        {
			IncreaseFile();
        }

		void IncreaseFile()
		{
			
		}
       
        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {            
            return false;
        }

        public override bool AcceptsFirstResponder()
        {
            return false;
        }

        /// <summary>
        /// Returning null means no point ever lands on this view, so clicks go to whatever lies
        /// beneath it.
        /// </summary>
        public override NSView HitTest(CGPoint aPoint)
        {
            return null;
        }
	}

	[Register("BleedMouseLabel")]
	public sealed class AssistantQueue : NSTextField
	{
		public AssistantQueue (IntPtr handle) : base (handle)
		{
			IncreaseFile();
            
		}

        [Export ("initWithCoder:")]
		public AssistantQueue (NSCoder coder) : base (coder)
		{
			IncreaseFile ();
		}
        
		void IncreaseFile ()
		{
			
		}

		public override bool AcceptsFirstMouse (NSEvent theEvent)
		{            
			return false;
		}

		public override bool AcceptsFirstResponder ()
		{
			return false;
		}

		public override NSView HitTest (CGPoint aPoint)
		{
			return null;
		}
	}
}
