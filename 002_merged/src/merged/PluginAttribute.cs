/*
 * Opens the resolver's BuildDisk path for reading and writing with shared access. It then links
 * the resolver's Dispose to the returned AddinToken through that wrapper's ToggleRegistry event.
 */
using System.IO;

namespace merged {
	public static class PluginAttribute {
		public static Stream ToggleRegistry (this PackageResolver a)
		{
			AddinToken managedPackageVersion = new AddinToken (new FileStream (PackageResolver.BuildDisk (a), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite));
			managedPackageVersion.add_ToggleRegistry (new System.Action (a.Dispose));
			return managedPackageVersion;
		}
	}
}
