// Stand-in for Foundation.NSProcessInfo: facts about this process and the system it runs on.
using System;
using System.Linq;

namespace Foundation
{
	public partial struct NSOperatingSystemVersion
	{
		public nint Major, Minor, PatchVersion;
		public NSOperatingSystemVersion (nint major, nint minor, nint patchVersion) { Major = major; Minor = minor; PatchVersion = patchVersion; }
		public override string ToString () => $"{Major}.{Minor}.{PatchVersion}";
	}

	[Register ("NSProcessInfo", true)]
	public partial class NSProcessInfo : NSObject
	{
		protected internal NSProcessInfo (IntPtr handle) : base (handle) { }
		NSProcessInfo () { }

		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo ();

		public NSOperatingSystemVersion OperatingSystemVersion {
			get {
				var v = Environment.OSVersion.Version;
				return new NSOperatingSystemVersion (v.Major, Math.Max (v.Minor, 0), Math.Max (v.Build, 0));
			}
		}

		public string ProcessName => System.Diagnostics.Process.GetCurrentProcess ().ProcessName;
		public string [] Arguments => Environment.GetCommandLineArgs ();
		public nint ProcessorCount => Environment.ProcessorCount;
	}
}
