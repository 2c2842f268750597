/*
 * Immutable pair of a string key and a byte array. The constructor sets both once, and the
 * read-only properties expose them. The array is kept by reference, so later changes to it are
 * visible here.
 */
using System.Diagnostics;
using merged;

namespace merged
{
    public sealed class BitmapDictionary
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string activeQuery;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] buk;

        public BitmapDictionary(string key, byte[] value)
        {
            this.key = key;
            this.value = value;
        }

        public string key
        {
            get { return activeQuery; }
            private set { activeQuery = value; }
        }
        public byte[] value
        {
            get { return buk; }
            private set { buk = value; }
        }
    }
}
