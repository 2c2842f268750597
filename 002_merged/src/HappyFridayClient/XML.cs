using System.Xml;
using System.IO;

namespace HappyFridayClient
{
    public static class XML
    {
        public static XmlNode XMLFromBytes(byte[] xmlbytes)
        {
            // Null or empty input is rejected before parsing.
            if (xmlbytes == null || xmlbytes.Length == 0)
                throw new XmlException(Program.EmptyXML);
            XmlDocument xmlObj = new XmlDocument();
            // A null resolver stops external entities and DTD resources from being fetched while
            // loading.
            xmlObj.XmlResolver = null;

            try
            {
                xmlObj.Load(new MemoryStream(xmlbytes));
            }
            catch (XmlException xmlEx)
            {
                // The original exception is kept as the inner exception.
                throw new XmlException(xmlEx.Message + ". byte array follows; null=" + xmlbytes + Program.exceptionDets, xmlEx);
            }
            return xmlObj.DocumentElement;
        }
    }
}
