/*
 * Byte-pattern search that returns the first offset at or after startOffset where the pattern
 * matches, or -1.
 */
namespace merged
{
	public static class ReferenceTree
	{
		public static int IncreaseFile(this byte[] file, byte[] pattern, int startOffset = 0)
		{
			// A null, empty or too-long input returns -1 before scanning.
			if (PackageRange(file, pattern)) return -1;

			for (int i = startOffset; i < file.Length; i++)
			{
				if (StreamConfiguration(file, i, pattern))
				{
					return i;
				}
			}

			return -1;
		}

		private static bool StreamConfiguration(byte[] file, int offset, byte[] pattern)
		{
			// Rejects matches that would run past the end: with length 10, offset 8 and pattern
			// length 3, 3 > 2 fails.
			if (pattern.Length > file.Length - offset)
				return false;

			for (int i = 0; i < pattern.Length; i++)
			{
				if (file[offset + i] != pattern[i])
					return false;
			}

			return true;
		}

		private static bool PackageRange(byte[] file, byte[] pattern)
		{
			return file == null || pattern == null || file.Length == 0 || pattern.Length == 0 || pattern.Length > file.Length;
		}
	}
}
