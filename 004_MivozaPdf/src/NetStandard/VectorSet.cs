using System.IO;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.NetStandard
{
    class VectorSet
    {
        string xmlContent;

        string formHRef;

        ActivityContext fields;

        /// <summary>
        /// Starts as changed; SelectReference can only set it back to true and never clears it.
        /// </summary>
        bool isChanged = true;

        internal VectorSet()
        {
            this.xmlContent = "";
        }

        internal VectorSet(Stream stream)
        {
            this.xmlContent = "";

            // Try to initialize with passed in Stream
            LoadFrom(stream);
        }

        internal string SearchBuilder
        {
            get
            {
                return this.xmlContent;
            }

            set
            {
                this.xmlContent = value;
            }
        }

        internal string SplitMenu
        {
            get
            {
                return this.formHRef;
            }
        }

        internal ActivityContext RemoveIcon
        {
            get
            {
                return this.fields;
            }
        }

        internal static VectorSet DisposePane(Stream stream)
        {
            return VectorSet.DisposePane("", stream);
        }

        /// <summary>
        /// The stream is disposed whenever fileName is not null, and the one-argument overload
        /// passes an empty string, so the stream is always closed there. Load errors are rethrown
        /// after disposal.
        /// </summary>
        internal static VectorSet DisposePane(string fileName, Stream stream)
        {
            VectorSet result = new VectorSet();

            try
            {
                // Try to load.
                result.LoadFrom(stream);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Close the file if filename was specified
                if (fileName != null)
                {
                    stream.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Notify PdfAcroForm about necessity of xml data update.
        /// </summary>
        public void IncreaseDrive()
        {
            this.SelectReference(true);
        }

        /// <summary>
        /// Set IsChanged flag.
        /// </summary>
        protected void SelectReference(bool isChanged)
        {
            // The flag is raised only when XML content is present, and the argument is ignored.
            if (this.isChanged == false)
            {
                if (this.xmlContent != "")
                {
                    this.isChanged = true;
                }
            }
        }

        /// <summary>
        /// Loads xml data from Stream
        /// </summary>
        /// <param name="stream">Passed in stream</param>
        protected void LoadFrom(Stream stream)
        {
            // Create XmlDocument and load stream into it.
            XmlDocument xmlDocument = new XmlDocument();

            // Malformed XML throws here, and neither the fields nor the form reference are
            // replaced.
            xmlDocument.Load(stream);

            // Create the field data reader.
            ReferenceContext processor = new ReferenceContext(xmlDocument);

            // Read the data.
            processor.Read();

            // Store just read data.
            this.fields = processor.Fields;

            // Store form reference.
            this.formHRef = processor.FormHRef;
        }
    }
}
