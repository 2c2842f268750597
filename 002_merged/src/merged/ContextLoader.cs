/*
 * PictureData blocks on FormatAction's task on every read, passing a token that is never
 * cancelled.
 */
using System.Threading;
using norbera.presenter;

namespace merged
{
	public sealed class ContextLoader : MenuItemResolver
	{
		public MenuItemResolver Parent;

		public ContextLoader()
		{
		}

		public string PictureData => PcitureHelper.FormatMenuItem(bhb.FormatAction(new CancellationToken()).Result);
	}
}
