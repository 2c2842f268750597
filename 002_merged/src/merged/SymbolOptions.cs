using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (DriveSite, the images page): the image previewer view that the
	/// page's nib loads. It lists the images handed in, counts the ticked ones and runs windowCache
	/// from its extract button; its second mode is the gated view, which it shows only when the
	/// gate handed in lets it through.
	/// </summary>
	[Register ("EVDANORImagePreviewerView")]
	public sealed class SymbolOptions : NSView, NodeStream
	{
		public event Action<bool> currentId = delegate { };
		public Action windowCache = delegate { };
		RegistryService gate = () => true;
		ImageVM [] items = new ImageVM [0];

		public SymbolOptions (IntPtr handle) : base (handle) { }

		[Export ("initWithCoder:")]
		public SymbolOptions (NSCoder coder) : base (coder) { }

		public object [] AllocateEditor => new object [0];

		[Outlet]
		NSButton btnExtract { get; set; }

		[Outlet]
		NSTextField lblCount { get; set; }

		/// <summary>
		/// Shows the images, newest first; when gated is true the view asks the gate at once and
		/// falls back to the plain list if it refuses.
		/// </summary>
		public void UnregisterOutline (IEnumerable<ImageVM> images, RegistryService gate, bool gated)
		{
			this.gate = gate;
			items = images.OrderByDescending (image => image.Digitized).ToArray ();
			currentId (gated && gate ());
			UpdateCount ();
		}

		void UpdateCount ()
		{
			var selected = items.Count (image => image.selected);
			InvokeOnMainThread (() => {
				lblCount.StringValue = string.Format (SelectionScope.CopyAddin (10329), selected, items.Length);
				btnExtract.Enabled = selected > 0;
			});
		}

		[Action ("modeChanged:")]
		void ModeChanged (NSPopUpButton sender)
		{
			// The gated view is refused unless the gate lets it through: the plain list stays.
			if (sender.IndexOfSelectedItem == 1 && !gate ()) {
				sender.SelectItem (0);
				return;
			}
			currentId (sender.IndexOfSelectedItem == 1);
		}

		[Action ("Extract:")]
		void Extract (NSObject sender)
		{
			windowCache ();
		}
	}
}
