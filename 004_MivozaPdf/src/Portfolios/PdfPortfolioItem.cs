/*
 * Represents one file in a portfolio, holding its data, MIME type, dates, file name, description,
 * attributes and folder. Data, MIME type and dates live on the innermost object of a three-level
 * chain: an AssistantFactory in streamReference, whose ExtractDomain is a QueueLayout, whose
 * HideStream is a BookmarkInvoker. The creation and modify dates are that object's OpenPane and
 * ExtractDomain members. Getters that read the innermost object return null or DateTime.MinValue
 * when any link is missing. The Payload, MimeType and date setters first build any missing links,
 * so they work on an incomplete chain.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    public class PdfPortfolioItem
    {
        /// <summary>
        /// Can be replaced through FileReference; the Payload, MimeType and date setters rebuild
        /// any links they need before writing.
        /// </summary>
        private AssistantFactory streamReference;
        /// <summary>
        /// Kept apart from streamReference; FileName copies each new name into it, and
        /// CosDescription exposes it.
        /// </summary>
        private PdfCosString description;
        private PdfPortfolioItemAttributes attributes;
        private PdfPortfolioFolder folder;

        public PdfPortfolioItem()
        {
            // Builds the chain from the inside out, so the date setters below find every link in
            // place.
            BookmarkInvoker stmObject = new BookmarkInvoker();
            QueueLayout stmDictionary = new QueueLayout();
            stmDictionary.HideStream = stmObject;
            this.streamReference = new AssistantFactory();
            this.streamReference.ExtractDomain = stmDictionary;
            this.description = new PdfCosString();
            DateTime curDateTime = DateTime.Now;
            this.CreationDate = curDateTime;
            this.ModifyDate = curDateTime;
        }

        internal PdfPortfolioItem(PdfCosDictionary pfDictionary)
        {
            // A new, empty description string is created rather than read from the loaded
            // dictionary.
            this.description = new PdfCosString();
            // The loaded dictionary is handed to the AssistantFactory. Attributes are read from
            // its CI entry only when that entry is a dictionary.
            this.streamReference = new AssistantFactory(pfDictionary);
            PdfCosDictionary ciKey = pfDictionary[PdfNames.CI] as PdfCosDictionary;
            if (ciKey != null)
            {
                this.attributes = new PdfPortfolioItemAttributes(ciKey);
            }

            // Both dates are then set to the current time through the setters, which write into
            // the chain built from the loaded dictionary and add any missing links.
            DateTime curDateTime = DateTime.Now;
            this.CreationDate = curDateTime;
            this.ModifyDate = curDateTime;
        }

        internal PdfPortfolioItem(byte[] buffer)
            : this()
        {
            // Runs after the parameterless constructor, so a null buffer throws from the Payload
            // setter.
            this.Payload = buffer;
        }

        internal AssistantFactory FileReference
        {
            get { return this.streamReference; }
            set { this.streamReference = value; }
        }

        internal PdfCosString CosDescription
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public byte[] Payload
        {
            get
            {
                byte[] ret = null;
                if (this.streamReference != null)
                {
                    if (this.streamReference.ExtractDomain != null)
                    {
                        if (this.streamReference.ExtractDomain.HideStream != null)
                        {
                            ret = this.streamReference.ExtractDomain.HideStream.DeleteQueue;
                        }
                    }
                }

                return ret;
            }
            set
            {
                // Null is refused, so the data can be replaced but not cleared through this
                // property.
                if (value == null)
                {
                    throw new System.ArgumentNullException("Data");
                }

                if (this.streamReference == null)
                {
                    this.streamReference = new AssistantFactory();
                }

                if (this.streamReference.ExtractDomain == null)
                {
                    this.streamReference.ExtractDomain = new QueueLayout();
                }

                if (this.streamReference.ExtractDomain.HideStream == null)
                {
                    this.streamReference.ExtractDomain.HideStream = new BookmarkInvoker();
                }
                // Storing data also sets both the creation and the modify date to the current
                // time, through two separate DateTime.Now calls.
                this.streamReference.ExtractDomain.HideStream.DeleteQueue = value;
                this.streamReference.ExtractDomain.HideStream.OpenPane = DateTime.Now;
                this.streamReference.ExtractDomain.HideStream.ExtractDomain = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets File Name. This property is used for satisfying PDF specification.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.streamReference.HideStream;
            }
            set
            {
                // Assigning the current name again writes nothing. Otherwise the name goes to
                // streamReference and to the separate description string.
                if (value != this.FileName)
                {
                    this.streamReference.HideStream = value;
                    this.description.Value = value;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string ret = null;
                if (this.streamReference != null)
                {
                    if (this.streamReference.ExtractDomain != null)
                    {
                        if (this.streamReference.ExtractDomain.HideStream != null)
                        {
                            ret = this.streamReference.ExtractDomain.HideStream.HideStream;
                        }
                    }
                }

                return ret;
            }

            set
            {
                if (this.streamReference == null)
                {
                    this.streamReference = new AssistantFactory();
                }

                if (this.streamReference.ExtractDomain == null)
                {
                    this.streamReference.ExtractDomain = new QueueLayout();
                }

                if (this.streamReference.ExtractDomain.HideStream == null)
                {
                    this.streamReference.ExtractDomain.HideStream = new BookmarkInvoker();
                }

                // Changing the MIME type refreshes only the modify date and keeps the creation
                // date.
                this.streamReference.ExtractDomain.HideStream.HideStream = value;
                this.streamReference.ExtractDomain.HideStream.ExtractDomain = DateTime.Now;
            }
        }

        public string Description
        {
            get
            {
                // Reads the OpenPane member of streamReference itself, not the CosDescription
                // string that FileName updates.
                return this.streamReference.OpenPane;
            }

            set
            {
                // Each assignment also refreshes the modify date on the innermost chain object.
                this.streamReference.OpenPane = value;
                this.ModifyDate = DateTime.Now;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                DateTime ret = DateTime.MinValue;
                if (this.streamReference != null)
                {
                    if (this.streamReference.ExtractDomain != null)
                    {
                        if (this.streamReference.ExtractDomain.HideStream != null)
                        {
                            ret = this.streamReference.ExtractDomain.HideStream.OpenPane;
                        }
                    }
                }

                return ret;
            }
            set
            {
                if (this.streamReference == null)
                {
                    this.streamReference = new AssistantFactory();
                }

                if (this.streamReference.ExtractDomain == null)
                {
                    this.streamReference.ExtractDomain = new QueueLayout();
                }

                if (this.streamReference.ExtractDomain.HideStream == null)
                {
                    this.streamReference.ExtractDomain.HideStream = new BookmarkInvoker();
                }

                // Unlike Payload, this setter changes only the creation date; ModifyDate likewise
                // writes only its own member.
                this.streamReference.ExtractDomain.HideStream.OpenPane = value;
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                DateTime ret = DateTime.MinValue;
                if (this.streamReference != null)
                {
                    if (this.streamReference.ExtractDomain != null)
                    {
                        if (this.streamReference.ExtractDomain.HideStream != null)
                        {
                            ret = this.streamReference.ExtractDomain.HideStream.ExtractDomain;
                        }
                    }
                }

                return ret;
            }
            set
            {
                if (this.streamReference == null)
                {
                    this.streamReference = new AssistantFactory();
                }

                if (this.streamReference.ExtractDomain == null)
                {
                    this.streamReference.ExtractDomain = new QueueLayout();
                }

                if (this.streamReference.ExtractDomain.HideStream == null)
                {
                    this.streamReference.ExtractDomain.HideStream = new BookmarkInvoker();
                }

                this.streamReference.ExtractDomain.HideStream.ExtractDomain = value;
            }
        }

        public PdfPortfolioItemAttributes Attributes
        {
            get { return this.attributes; }
            set
            {
                if (this.attributes != value)
                {
                    this.attributes = value;

                    if (this.attributes != null)
                    {
                        // Attributes are written into streamReference's DeleteQueue under the CI
                        // key. The guard skips the write when the same value is assigned again.
                        this.streamReference.DeleteQueue[PdfNames.CI] = this.attributes.CosDictionary;
                    }
                    else
                    {
                        this.streamReference.DeleteQueue[PdfNames.CI] = null;
                    }
                }
            }
        }

        public PdfPortfolioFolder Folder
        {
            get { return this.folder; }
            // The folder is kept only in this field; no key is written for it.
            set { this.folder = value; }
        }
    }
}
