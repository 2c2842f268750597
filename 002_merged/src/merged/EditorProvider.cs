/*
 * View controller for recording items that only exposes its view as a SolutionSerializer and
 * returns that view to the base from DeleteAddin.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
namespace merged
{
	#region User Controls
	[Register ("RecordingsPreviewViewController")]
	public sealed class EditorProvider : Toolbox <SolutionSerializer, norbera.presenter.DataViewModels.RecordingVM>
	{
 		public EditorProvider (IntPtr handle) : base (handle) { Initialize (); }
 
		[Export ("initWithCoder:")]
		public EditorProvider (NSCoder coder) : base (coder) { Initialize (); }
 
		public EditorProvider () : base (WindowSite.FormatMenuItem (144150)) { Initialize (); }

		void Initialize ()
		{
		}
 
		public new SolutionSerializer SearchCommand {
			// Hard cast: a view of any other type throws InvalidCastException here.
			get { return (SolutionSerializer) View; }
		}

		protected override SolutionSerializer DeleteAddin ()
		{
			return SearchCommand;
		}
	}
	#endregion
}
