using System;

using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Window controller registered as SDKUpdateViewController. Callers receive AspectCollection values
	/// through action when the window closes and when a title is set.
	/// </summary>
	[Register("SDKUpdateViewController")]
	public sealed class SolutionAttribute : PackageOptions, ResourceQueue
	{
		// Actions
		private Action<AspectCollection> optionsInitialized;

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

			// When the window closes, PublishDrive reports AspectCollection.lockCollection through
			// action.
			Window.WillClose += delegate { PublishDrive (); };
		}

		public bool EnableFile {
			get {
				return false;
			}
		}

		public void ToggleRegistry (string text) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				UnregisterMenu.Title = text;
				// action must be assigned before this runs, because the delegate is invoked with
				// no null check.
				action (AspectCollection.userDataList);
			}));
			UpdateToolbox();
		}

		public void ConnectPath (string text) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				txtMessage.StringValue = text;
			}));
		}

		public void ConnectPath (float progress) {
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

		public Action<AspectCollection> action {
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
			action (AspectCollection.lockCollection);
		}

		void NavigatePciture() {
			ConnectRegistry ();
		}
		#endregion
	}
}
