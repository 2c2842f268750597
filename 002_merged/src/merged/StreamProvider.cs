using System;
using System.Security.Cryptography;
using System.Text;

namespace merged
{
	/// <summary>
	/// The manifest hash of a backup file: the name under which a backup stores it.
	/// </summary>
	public static class StreamProvider
	{
		/// <summary>
		/// The SHA-1 of "domain-path" in lower-case hex, or of the path alone when there is no
		/// domain. The iOS version does not change it for the backups read here.
		/// </summary>
		public static string JoinCommand(string domain, string path, string version)
		{
			var text = string.IsNullOrEmpty(domain) ? path : domain + "-" + path;
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}
}
