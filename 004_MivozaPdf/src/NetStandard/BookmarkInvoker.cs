/*
 * Wraps a PDF COS stream holding file data, a subtype name and creation and modification dates,
 * kept in the stream dictionary and its Params subdictionary. Setting the data replaces the stream
 * contents, marks them FlateDecode, records the input byte count in both DL and Params Size, and
 * stamps ModDate with the current local time. The data setter and both date setters create Params
 * when it is missing, so they can be called in any order.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class BookmarkInvoker
    {
        private PdfCosStream stream;

        /// <summary>
        /// Starts with a new empty stream, while the other constructor wraps a caller's stream by
        /// reference, so changes made here are seen by that caller.
        /// </summary>
        internal BookmarkInvoker()
        {
            stream = new PdfCosStream();
        }

        internal BookmarkInvoker(PdfCosStream stream)
        {
            this.stream = stream;
        }

        internal PdfCosStream LoadAction
        {
            get
            {
                return stream;
            }
        }

        internal byte[] DeleteQueue
        {
            get
            {
                return (stream.DecodedStream as PdfBlockStream).IncreaseFile();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("fileData", "fileData cannot be null.");
                }
                stream.InternalStream = FileTree.ShowControl(new MemoryStream(value));
                stream[PdfNames.Filter] = PdfNames.FlateDecode;
                // DL and Size both hold the length of the input array, so a 1000-byte array gives
                // DL 1000 and Size 1000 whatever length is stored.
                stream[PdfNames.DL] = new PdfCosNumber(value.Length);
                PdfCosDictionary parameters = (stream[PdfNames.Params] as PdfCosDictionary);
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    stream[PdfNames.Params] = parameters;
                }
                parameters[PdfNames.Size] = new PdfCosNumber(value.Length);
                // Writing the contents also goes through the ExtractDomain setter, so ModDate
                // tracks the last data write.
                ExtractDomain = DateTime.Now;
            }
        }

        internal string HideStream
        {
            get
            {
                // Subtype is stored as a name with a leading slash, which is stripped before
                // conversion, and a missing entry returns the empty string.
                string result = stream.ExtractRegistry("/Subtype", "");
                if (result.Length > 0)
                {
                    result = OutlineResolver.SplitMenu(result.Substring(1));
                }
                return result;
            }
            set
            {
                // A throw from SearchBuilder happens before the write, leaving Subtype unchanged.
                OutlineResolver.SearchBuilder(value);
                stream[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }

        internal DateTime OpenPane
        {
            get
            {
                // DateTime.MinValue is returned when Params or its CreationDate entry is missing
                // or empty.
                DateTime result = DateTime.MinValue;
                PdfCosDictionary parameters = (stream[PdfNames.Params] as PdfCosDictionary);
                if (parameters != null)
                {
                    string text = parameters.ExtractRegistry("/CreationDate", "");
                    if (text != "")
                    {
                        result = EditorTable.RemoveIcon(text);
                    }
                }
                return result;
            }
            set
            {
                PdfCosDictionary parameters = (stream[PdfNames.Params] as PdfCosDictionary);
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    stream[PdfNames.Params] = parameters;
                }
                // Stores the string from EditorTable.SplitMenu, which the getter reads back
                // through EditorTable.RemoveIcon.
                parameters[PdfNames.CreationDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
        }

        public DateTime ExtractDomain
        {
            get
            {
                // Same lookup as OpenPane but for ModDate.
                DateTime result = DateTime.MinValue;
                PdfCosDictionary parameters = (stream[PdfNames.Params] as PdfCosDictionary);
                if (parameters != null)
                {
                    string text = parameters.ExtractRegistry("/ModDate", "");
                    if (text != "")
                    {
                        result = EditorTable.RemoveIcon(text);
                    }
                }
                return result;
            }
            set
            {
                PdfCosDictionary parameters = (stream[PdfNames.Params] as PdfCosDictionary);
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    stream[PdfNames.Params] = parameters;
                }
                parameters[PdfNames.ModDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
        }
    }
}
