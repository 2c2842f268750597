/*
 * Writes error messages to Logger at Error severity, with a fixed prefix or formatted with an XML
 * path.
 */
using System;

namespace BitmapSourceExtension
{
    internal static class StringExtension
    {
        public static void LogError(string strMessage, Exception exe)
        {
            Logger.Write(CommonLanguage.XML_ADD + strMessage, Logger.Severity.Error, exe);
        }

        public static void LogError(string strMessage, string strXMLPath, bool bWrite)
        {
            // No exception is attached, and bWrite does not affect the call.
            Logger.Write(string.Format(CommonLanguage.XML_ADD_FILE, strMessage, strXMLPath), Logger.Severity.Error, null);
        }
    }
}
