/*
 * Declares two static string fields and a parameterless constructor that does nothing.
 */
using System.IO.Compression;
using System.Security.Cryptography;

namespace merged
{
	internal sealed class TextFileService
	{
		public TextFileService()
		{
		}

		public static string urlInitialized;

		public static string userDataHandle;
	}
}
