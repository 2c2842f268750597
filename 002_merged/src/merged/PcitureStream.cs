/*
 * Catalogue of file kinds, each pairing an extension string, a leading byte pattern and a
 * content-type string; ResolveTextFile reports whether a buffer starts with an instance's pattern.
 * The private constructor means only the ten static instances exist, and because the properties
 * have public setters, a change to one is seen by every user.
 */
namespace merged
{
    public sealed class PcitureStream
    {
        byte[] headerBytes;
        string extension;
        string contentType;

        PcitureStream(string extension, byte[] header, string contentType)
        {
            Header = header;
            Extension = extension;
            ContentType = contentType;
        }

        /// <summary>
        /// The first six entries share the same extension and content-type keys and differ only in
        /// their patterns; currentLog and urlInitialized are identical, so they match the same
        /// buffers.
        /// </summary>
        public static readonly PcitureStream nextLine = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 20, 0x66, 0x74, 0x79, 0x70, 0x69, 0x73, 0x6F, 0x6D }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream lastNode = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 24, 0x66, 0x74, 0x79, 0x70, 0x6D, 0x70, 0x34, 0x32 }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream currentLog = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 28, 0x66, 0x74, 0x79, 0x70, 0x6D, 0x70, 0x34, 0x32 }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream urlInitialized = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 28, 0x66, 0x74, 0x79, 0x70, 0x6D, 0x70, 0x34, 0x32 }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream addressCount = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 0x20, 0x66, 0x74, 0x79, 0x70, 0x4D, 0x34, 0x41, 0x20 }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream propStorePosition = new PcitureStream(MenuScope.ResolveTextFile(23837), new byte[] { 0, 0, 0, 0x20, 0x66, 0x74, 0x79, 0x70, 0x69, 0x73, 0x6F, 0x6D }, MenuScope.ResolveTextFile(36816));
        public static readonly PcitureStream outputCount = new PcitureStream(MenuScope.ResolveTextFile(23421), new byte[] { 0xFF, 0xD8, 0xFF }, MenuScope.ResolveTextFile(36835));
        public static readonly PcitureStream messageMap = new PcitureStream(MenuScope.ResolveTextFile(23515), new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, MenuScope.ResolveTextFile(36856));
        public static readonly PcitureStream timerEnabled = new PcitureStream(MenuScope.ResolveTextFile(36875), new byte[] { 0x50, 0x4B, 0x03, 0x04 }, MenuScope.ResolveTextFile(36882));
        /// <summary>
        /// The empty pattern matches any buffer, even null, so this entry can only act as a
        /// fallback after the others.
        /// </summary>
        public static readonly PcitureStream rootFont = new PcitureStream(MenuScope.ResolveTextFile(31294), new byte[0], MenuScope.ResolveTextFile(36917));


        public byte[] Header
        {
            get { return headerBytes; }
            set { headerBytes = value; }
        }
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }


        public bool ResolveTextFile(byte[] header)
        {
            // Compares byte by byte for the length of this pattern, and a shorter buffer fails at
            // its end: for outputCount, a 2-byte buffer returns false at i = 2, while a 12-byte
            // buffer with the same first three bytes returns true. Extra trailing bytes are
            // ignored.
            for (int i = 0; i < Header.Length; i++)
            {
                if (i >= header.Length || Header[i] != header[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
