using System;
using AppKit;
using Foundation;
using CoreGraphics;
namespace merged
{
	#region User Controls
	/// <summary>
	/// Native type name that storyboards and nibs use to create this controller; keep it in step
	/// with the interface files.
	/// </summary>
	[Register ("BrowserPreviewViewController")]
	public sealed class Solution : OutlineEventArgs <norbera.AppKit.DirectoryEventArgs, norbera.presenter.DataViewModels.BrowserHistory>
	{
 		public Solution (IntPtr handle) : base (handle) { Initialize (); }
 
		[Export ("initWithCoder:")]
		public Solution (NSCoder coder) : base (coder) { Initialize (); }
 
		public Solution () : base (WindowSite.FormatMenuItem (144547)) { Initialize (); }
 
		void Initialize ()
		{
		}
 
		/// <summary>
		/// Typed view of View; the cast throws if the loaded view is not a DirectoryEventArgs.
		/// </summary>
		public norbera.AppKit.DirectoryEventArgs SearchCommand {
			get { return (norbera.AppKit.DirectoryEventArgs) View; }
		}

		protected override norbera.AppKit.DirectoryEventArgs ExitRegistry ()
		{
			return SearchCommand;
		}
	}
	#endregion
}
