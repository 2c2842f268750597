/*
 * A view controller registered with AppKit that binds a VoicemailVM preview to its PackageTree
 * view. Each of its three constructors runs ShowOptions, and ExitRegistry gives the base class the
 * controller's view.
 */
using AppKit;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	[Register("VoiceMailsPreviewViewController")]
	public sealed class DockingPaneDesigner : OutlineEventArgs<PackageTree, VoicemailVM>
	{
		static DockingPaneDesigner()
		{
			// A static field on a closed generic type is shared by every class built on the same
			// type arguments. Setting it here therefore affects every
			// OutlineEventArgs<PackageTree, VoicemailVM> subclass.
			OutlineEventArgs<PackageTree, VoicemailVM>.nextCategory = MemoryDesigner.PublishResource(147579);
		}

		public DockingPaneDesigner(System.IntPtr handle) : base(handle) => ShowOptions();

		[Export("initWithCoder:")]
		public DockingPaneDesigner(NSCoder coder) : base(coder) => ShowOptions();

		public DockingPaneDesigner() : base(MemoryDesigner.PublishResource(147536)) => ShowOptions();

		void ShowOptions()
		{}

		/// <summary>
		/// The cast throws InvalidCastException if the loaded view is not a PackageTree.
		/// </summary>
		PackageTree outputEnabled => (PackageTree) View;

		protected override PackageTree ExitRegistry() => outputEnabled;

		void Process()
		{}
	}
}
