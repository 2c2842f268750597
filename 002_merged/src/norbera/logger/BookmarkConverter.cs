using System.Linq;
using merged;

namespace norbera.logger
{
	/// <summary>
	/// Stand-in written from its callers (ConnectionFactory, TemplateResolver): idHandle is the
	/// configured backup folder, the first of the platform's backup locations.
	/// </summary>
	public static class BookmarkConverter
	{
		public static string idHandle
		{
			get { return ((AssistantToken)DeviceToken.aku.platform).NavigateDisk.First(); }
		}
	}
}
