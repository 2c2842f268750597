/*
 * Parses a byte buffer as XML and returns its root element, wrapping parse failures in a new
 * XmlException.
 */
using System.IO;
using System.Xml;

#pragma warning disable 1591

namespace merged
{
    public static class ToolbarEditor
    {
        public static XmlNode CopyAddin(byte[] buffer)
        {
            // Null or empty input is rejected before any parsing.
            if (buffer == null || (int)buffer.Length == 0)
            {
                throw new XmlException(SelectionScope.CopyAddin(309654));
            }
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver keeps the parser from fetching external entities or DTDs.
            xmlDocument.XmlResolver = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream(buffer);
                xmlDocument.Load(memoryStream);
            }
            catch (XmlException xmlException)
            {
                // Concatenating the byte array adds its type name, not its contents, to the
                // message. The original exception is kept as the inner exception.
                throw new XmlException(string.Concat(new object[] { xmlException.Message, SelectionScope.CopyAddin(309709), buffer, SelectionScope.CopyAddin(59498) }), xmlException);
            }
            return xmlDocument.DocumentElement;
        }
    }
}
