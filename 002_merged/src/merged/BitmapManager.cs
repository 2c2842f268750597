using System;

namespace merged
{
	/// <summary>
	/// One file of a backup as its manifest lists it: name, path, domain, the hash that names it
	/// in the backup, its date, where it lies on disk and its flags.
	/// </summary>
	public interface BitmapManager
	{
		string ManifestHash { get; }

		DateTime lastModified { get; }

		string name { get; }

		string itemPath { get; }

		string domain { get; }

		string PathOnDisk { get; }

		StubList Attributes { get; }
	}
}
