/*
 * Holds shared static helper instances, created once on first use of the class, so every caller
 * reaches the same objects.
 */
using norbera.presenter.Windows;

namespace merged
{
	public static class CommandDesigner
	{
		public static PageDictionary urlInitialized = new PageDictionary ();

		public static PathProvider userDataHandle = new PathProvider ();

		public static ResourceEditor childOutput = new ResourceEditor ();

		public static ConnectionConverter idHandle = new ConnectionConverter ();

		/// <summary>
		/// Static initializers run in textual order, so urlInitialized already exists here and is
		/// shared with this scope.
		/// </summary>
		public static DirectoryScope managerAvailable = new DirectoryScope (urlInitialized);
	}
}
