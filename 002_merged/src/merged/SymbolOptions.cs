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
	/// page's nib loads. It lists the images handed in, newest first, with the count of the ticked
	/// ones, and runs windowCache from its extract button. Its second mode, the gated view, lists
	/// the images' paths as well; the view switches to it only when the gate handed in lets it
	/// through.
	/// </summary>
	[Register ("EVDANORImagePreviewerView")]
	public sealed class SymbolOptions : NSView, NodeStream
	{
		public event Action<bool> currentId = delegate { };
		public Action windowCache = delegate { };
		RegistryService gate = () => true;
		ImageVM [] items = new ImageVM [0];
		bool gatedShown;
		readonly XmlFileCollection rows = new XmlFileCollection (false);
		readonly ImageDelegate images;

		public SymbolOptions (IntPtr handle) : base (handle) { images = new ImageDelegate (this); }

		[Export ("initWithCoder:")]
		public SymbolOptions (NSCoder coder) : base (coder) { images = new ImageDelegate (this); }

		public object [] AllocateEditor => new object [0];

		[Outlet]
		NSButton btnExtract { get; set; }

		[Outlet]
		NSTextField lblCount { get; set; }

		[Outlet]
		NSTableView imagesTableView { get; set; }

		/// <summary>
		/// Shows the images; gated asks for the gated view at once, which the gate may refuse.
		/// </summary>
		public void UnregisterOutline (IEnumerable<ImageVM> images, RegistryService gate, bool gated)
		{
			this.gate = gate;
			items = images.OrderByDescending (image => image.Digitized).ToArray ();
			var showGated = gated && gate ();
			InvokeOnMainThread (() => {
				gatedShown = showGated;
				Reload ();
			});
		}

		void Reload ()
		{
			rows.AddDomain (items.Length);
			imagesTableView.DataSource = rows;
			imagesTableView.Delegate = images;
			imagesTableView.ReloadData ();
			UpdateCount ();
		}

		void UpdateCount ()
		{
			var selected = items.Count (image => image.selected);
			lblCount.StringValue = string.Format (SelectionScope.CopyAddin (10329), selected, items.Length);
			btnExtract.Enabled = selected > 0;
		}

		[Action ("modeChanged:")]
		void ModeChanged (NSPopUpButton sender)
		{
			// Index 1 is the gated view; when the gate denies it the popup falls back to the list
			// and the mode is left as it was.
			if (sender.IndexOfSelectedItem == 1 && !gate ()) {
				sender.SelectItem (0);
				return;
			}
			gatedShown = sender.IndexOfSelectedItem == 1;
			Reload ();
		}

		[Action ("Extract:")]
		void Extract (NSObject sender)
		{
			windowCache ();
		}

		sealed class ImageDelegate : NSTableViewDelegate
		{
			readonly SymbolOptions owner;

			public ImageDelegate (SymbolOptions owner)
			{
				this.owner = owner;
			}

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var image = owner.items [(int)row];
				return NSTextField.CreateLabel (owner.gatedShown ? image.itemPath : image.name);
			}

			/// <summary>
			/// Clicking a row ticks or unticks its image for the export; rows stay unselected.
			/// </summary>
			public override bool ShouldSelectRow (NSTableView tableView, nint row)
			{
				var image = owner.items [(int)row];
				image.selected = !image.selected;
				owner.UpdateCount ();
				return false;
			}
		}
	}
}
