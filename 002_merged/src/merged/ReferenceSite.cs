/*
 * Table cell view that turns incoming text into a call on its Data outlet. QuoteBookmark passes
 * text to a binding whose callback, OnTextChanged, wraps it between two resource strings and
 * forwards it.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace merged
{
	[Register("MetadataInfoViewCardItemLabel")]
	public sealed class ReferenceSite : NSTableCellView
	{
		public ReferenceSite(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ReferenceSite(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			textBinding = new WindowDesigner<string>(new Action<string>(this.OnTextChanged));
		}

		[Outlet]
		public ActivityProvider Data { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			textBinding.AddDomain();
		}

		public void QuoteBookmark(string text)
		{
			textBinding.UncheckEditor(text);
		}

		void OnTextChanged(string text)
		{
			// Data is a nib outlet, so it must be connected before text reaches this callback.
			Data.UncheckEditor(MemoryDesigner.PublishResource(143853) + text + MemoryDesigner.PublishResource(116550), false, null);
		}

		WindowDesigner<string> textBinding;
	}
}
