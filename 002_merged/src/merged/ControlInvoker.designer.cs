using Foundation;

namespace merged
{
	[Register ("EVDANORImagePreviewerView_DetailsView")]
	partial class ControlInvoker
	{
		[Outlet]
		public AppKit.NSTableView tblDetails { get; private set; }

		void ReleaseDesignerOutlets ()
		{
			if (tblDetails != null) {
				tblDetails.Dispose ();
				tblDetails = null;
			}
		}
	}
}
