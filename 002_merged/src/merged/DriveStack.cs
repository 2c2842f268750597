using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// A text label that acts as a link: a click raises CloseDisk while it is enabled.
	/// </summary>
	[Register ("DriveStack")]
	public class DriveStack : NSTextField
	{
		public event PluginQueue CloseDisk = delegate { };

		public DriveStack (IntPtr handle) : base (handle)
		{
		}

		public DriveStack ()
		{
		}

		public override void MouseDown (NSEvent theEvent)
		{
			if (Enabled)
				CloseDisk ();
		}
	}
}
