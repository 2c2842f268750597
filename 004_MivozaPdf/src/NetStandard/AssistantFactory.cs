/*
 * Wraps a PDF file specification dictionary and exposes its file name, description and
 * embedded-files dictionary as properties that read from and write straight into that dictionary.
 * The /EF entry is also cached as a QueueLayout wrapper. The constructor builds that wrapper once,
 * and the ExtractDomain setter replaces it together with the dictionary entry, so the two stay in
 * step only while changes go through this class.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class AssistantFactory
    {
        private PdfCosDictionary dictionary;
        private QueueLayout embeddedFiles;

        /// <summary>
        /// Chains to the wrapping constructor with a new container, which has no /EF entry, so
        /// embeddedFiles starts null; the /Type entry is added afterwards.
        /// </summary>
        internal AssistantFactory() : this(new PdfCosDictionaryContainer())
        {
            dictionary[PdfNames.Type] = PdfNames.Filespec;
        }

        internal AssistantFactory(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
            PdfCosDictionary embeddedFilesDictionary = dictionary[PdfNames.EF] as PdfCosDictionary;
            if (embeddedFilesDictionary != null)
            {
                embeddedFiles = new QueueLayout(embeddedFilesDictionary);
            }
        }

        internal PdfCosDictionary DeleteQueue
        {
            get
            {
                return dictionary;
            }
        }

        internal string HideStream
        {
            get
            {
                // Prefers /UF, falls back to /F, and yields an empty string when neither is
                // present.
                string text = dictionary.ExtractRegistry("/UF", null);
                if (text == null)
                {
                    text = dictionary.ExtractRegistry("/F", "");
                }
                return text;
            }
            set
            {
                // Null and empty names both throw; a valid name goes to both /F and /UF, so either
                // lookup in the getter finds it.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("FileName");
                }
                dictionary[PdfNames.F] = new PdfCosString(value);
                dictionary[PdfNames.UF] = new PdfCosString(value);
            }
        }

        internal string OpenPane
        {
            get
            {
                return dictionary.ExtractRegistry("/Desc", "");
            }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.Desc] = new PdfCosString(value);
                    return;
                }
                dictionary[PdfNames.Desc] = null;
            }
        }

        internal QueueLayout ExtractDomain
        {
            get
            {
                return embeddedFiles;
            }
            set
            {
                embeddedFiles = value;
                if (embeddedFiles != null)
                {
                    dictionary[PdfNames.EF] = embeddedFiles.DeleteQueue;
                    return;
                }
                dictionary[PdfNames.EF] = null;
            }
        }
    }
}
