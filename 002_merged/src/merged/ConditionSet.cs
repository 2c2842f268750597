using System;
using System.Collections.Concurrent;

namespace merged
{
	/// <summary>
	/// lastModified, name and ManifestHash are read-only here. Any holder of the interface may
	/// reassign itemPath and domain.
	/// </summary>
	public interface ConditionSet

	{

		/// <summary>
		/// Gets the last modified time.
		/// </summary>
		/// <value>The last modified.</value>
		DateTime lastModified { get; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string name { get; }

		/// <summary>
		/// Gets or sets the item path.
		/// </summary>
		/// <value>The item path.</value>
		string itemPath { get; set; }

		/// <summary>
		/// Gets or sets the domain.
		/// </summary>
		/// <value>The domain.</value>
		string domain { get; set; }

		/// <summary>
		/// Gets the manifest hash.
		/// </summary>
		/// <value>The manifest hash.</value>
		string ManifestHash { get; }
	}

}
