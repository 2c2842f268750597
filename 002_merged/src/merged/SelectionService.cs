/*
 * Mutable holder for a screen count plus per-screen resolution strings and DPI values. The setters
 * store the arrays as given, and nothing ties their lengths to NumberOfScreens.
 */
namespace merged
{
	public sealed class SelectionService
	{
		/// <summary>
		/// DebuggerBrowsable Never hides the backing fields in the debugger, so only the properties
		/// appear.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		int numberOfScreens;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		string[] screensResolution;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		float[] screenDpi;

		public SelectionService()
		{
		}

		public int NumberOfScreens
		{
			get { return this.numberOfScreens; }
			set { this.numberOfScreens = value; }
		}

		public string[] ScreensResolution
		{
			get { return this.screensResolution; }
			set { this.screensResolution = value; }
		}

		public float[] currentScreenDPI
		{
			get { return this.screenDpi; }
			set { this.screenDpi = value; }
		}
	}
}
