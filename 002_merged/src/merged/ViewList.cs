using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	public sealed class ViewList : DiskOptions
	{
				public ViewList()
		{
		}

		public void IncreaseFile(string input, out string first, out string second, out string third)
		{
			PartitionType.ToggleRegistry(input, out first, out second, out third);
		}

		/// <summary>
		/// The caller owns the returned resolver and must dispose it. Result is read from the
		/// resolver before it is handed back.
		/// </summary>
		public IDisposable PublishResource(out string result)
		{
			PackageResolver packageResolver = ImageCollection.ToggleRegistry((string)null);
			result = PackageResolver.BuildDisk(packageResolver);
			return packageResolver;
		}

		public Stream JoinCommand()
		{
			return PluginAttribute.ToggleRegistry(ImageCollection.ToggleRegistry((string)null));
		}
	}
}
