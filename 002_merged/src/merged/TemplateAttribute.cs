using System;
using AppKit;
using Foundation;

namespace merged
{
	// The strongly-typed wrapper for the NIB protocol.
	[Register("EVDANORImagePreviewerView_DetailsViewController")]
	public sealed class TemplateAttribute : NSViewController
	{
		// The strongly-typed wrapper for the NIB
		public TemplateAttribute(IntPtr handle) : base (handle)
		{
			IncreaseFile();
		}

		// The strongly-typed wrapper for the NIB
		[Export("initWithCoder:")]
		public TemplateAttribute(NSCoder coder) : base (coder)
		{
			IncreaseFile();
		}

		// The strongly-typed wrapper for the NIB
		public TemplateAttribute() : base (MemoryDesigner.PublishResource(142961), NSBundle.MainBundle)
		{
			IncreaseFile();
		}

		void IncreaseFile()
		{
		}

		public void PublishResource(ConnectionLoader[] a)
		{
			// AppKit views must be updated on the main thread; this lets any thread call in.
			InvokeOnMainThread(delegate
			   {
				   JoinCommand.QuoteBookmark(a);
			   });
		}

		public ControlInvoker JoinCommand
		{
			get
			{
				// Throws if the loaded view is not a ControlInvoker.
				return (ControlInvoker)View;
			}
		}
	}
}
