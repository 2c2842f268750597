/*
 * Holds a tag and a property list for the PDF DP operator, a marked-content point with properties.
 * FindAction hands the tag to StreamSite.CheckActivator and the property list to
 * PdfCosObject.Save, writing a space byte after each, and then calls the base class for the code.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDefineMarkedContentPropertyListOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;
        private PdfCosObject properties;

        public PdfDefineMarkedContentPropertyListOperator()
            : base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
        {
        }

        public PdfDefineMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties)
            : base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
        {
            // Both fields are assigned directly, so the constructor accepts null or any object
            // type that the Properties setter would refuse.
            this.tag = tag;
            this.properties = properties;
        }


        public PdfCosName Tag
        {
            get
            {
                return tag;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Tag");
                }
                tag = value;
            }
        }


        public PdfCosObject Properties
        {
            get
            {
                return properties;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Properties");
                }
                // A name refers to an entry in the resources' Properties dictionary, and a
                // dictionary is written inline. These are the two forms PDF allows.
                if (value.Type != PdfCosObjectType.Name && value.Type != PdfCosObjectType.Dictionary)
                {
                    throw new ArgumentOutOfRangeException("Properties", "Properties must be either a COS name or a COS dictionary.");
                }
                properties = value;
            }
        }


        internal override void FindAction(System.IO.Stream stream)
        {
            if (tag != null)
            {
                StreamSite.CheckActivator(stream, tag.Value);
                stream.WriteByte(32);
            }
            if (properties != null)
            {
                // A new context is built on each call, and only when properties are present.
                MenuContext writeContext = new MenuContext(0, stream, new BookmarkScope(), false);
                properties.Save(writeContext, 0L);
                stream.WriteByte(32);
            }
            base.FindAction(stream);
        }
    }
}
