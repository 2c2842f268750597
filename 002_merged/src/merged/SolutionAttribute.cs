using System;

using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Window controller registered as SDKUpdateViewController. Callers receive BitmapLoader values
	/// through action when the window loads and when a title is set.
	/// </summary>
	[Register("SDKUpdateViewController")]
	public sealed class SolutionAttribute : PackageOptions, TreeNodeLayout
	{
		// Actions
		private Action<BitmapLoader> optionsInitialized;

		#region Constructors

		// Called when created from unmanaged code
		public SolutionAttribute (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SolutionAttribute (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public SolutionAttribute () : base ("SDKUpdateViewController")
		{
		}

		#endregion

		// Code to run as soon as the window is loaded
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Once the window is loaded, PublishDrive reports BitmapLoader.urlInitialized through
			// action.
			windowHeader += new ContextEventArgs (PublishDrive);
		}

		public bool parentAddress {
			get {
				return false;
			}
		}

		public void SearchTextFile (string text) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				UnregisterMenu.Title = text;
				// action must be assigned before this runs, because the delegate is invoked with
				// no null check.
				action (BitmapLoader.userDataHandle);
			}));
			UpdateToolbox();
		}

		public void LoadEditor (string text) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				txtMessage.StringValue = text;
			}));
		}

		public void LoadEditor (float progress) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				// A negative progress switches the bar to indeterminate. Otherwise progress is a
				// fraction, so 0.42 shows as 42 on the bar.
				var indeterminate = progress < 0f;
				progressUpdate.Indeterminate = indeterminate;
				if (!indeterminate) {
					// In indeterminate mode the previous DoubleValue is left as it was.
					progressUpdate.DoubleValue = progress * 100f;
				}
			}));
		}

		public void Close () {
			DeviceDictionary.TestBuilder (new ContextEventArgs (NavigatePciture));
		}

		public Action<BitmapLoader> action {
			private get {
				return optionsInitialized;
			}
			set {
				optionsInitialized = value;
			}
		}

		public LineContext UnregisterMenu {
			get {
				// The cast throws if the window is not a LineContext.
				return (LineContext)base.Window;
			}
		}

		[Outlet]
		NSProgressIndicator progressUpdate { get; set; }

		[Outlet]
		NSTextField txtMessage { get; set; }
			
		#region Code
		void ConnectMemory() {
			if (txtMessage != null) {
				// The outlets are nulled after disposal, so a second call does nothing.
				txtMessage.Dispose ();
				txtMessage = null;
			}
			if (progressUpdate != null) {
				progressUpdate.Dispose ();
				progressUpdate = null;
			}
		}

		void PublishDrive() {
			action (BitmapLoader.urlInitialized);
		}

		void NavigatePciture() {
			ConnectRegistry ();
		}
		#endregion
	}
}
