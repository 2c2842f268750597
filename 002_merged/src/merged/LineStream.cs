/*
 * Searches byte arrays. CopyAddin(data, pattern, start) scans forward from start and returns the
 * first index where the whole pattern occurs, or -1. Its private overloads check for unusable
 * input and test a single position.
 */
namespace merged
{
    public static class LineStream
    {
        public static int CopyAddin(this byte[] data, byte[] pattern, int start = 0)
        {
            // Null or empty arrays, or a pattern longer than data, give -1 before any scanning.
            if (CopyAddin(data, pattern))
                return -1;

            // For data {1,2,3,2,3}, pattern {2,3} and start 2, index 2 fails and index 3 matches,
            // so the result is 3. A start at or past data.Length returns -1.
            for (int dataIndex = start; dataIndex < data.Length; dataIndex++)
            {
                if (CopyAddin(data, dataIndex, pattern))
                    return dataIndex;
            }

            return -1;
        }

        private static bool CopyAddin(byte[] data, int dataIndex, byte[] pattern)
        {
            // Rejects positions too close to the end, so the loop below never reads past data.
            if (pattern.Length > data.Length - dataIndex)
                return false;

            for (int patternIndex = 0; patternIndex < pattern.Length; patternIndex++)
            {
                if (data[dataIndex + patternIndex] != pattern[patternIndex])
                    return false;
            }

            return true;
        }

        private static bool CopyAddin(byte[] data, byte[] pattern)
        {
            return data == null || pattern == null || data.Length == 0 || pattern.Length == 0 ||
                   pattern.Length > data.Length;
        }

    }
}
