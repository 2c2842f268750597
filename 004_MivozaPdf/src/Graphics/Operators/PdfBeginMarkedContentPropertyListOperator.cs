/*
 * Holds a tag and a property list for the PDF BDC operator and serializes both through
 * PdfCosObject.Save before the base class adds the operator code. Both Save calls share one
 * MenuContext. When set through the Properties property, the property list may only be a name or a
 * dictionary.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfBeginMarkedContentPropertyListOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;
        private PdfCosObject properties;

        public PdfBeginMarkedContentPropertyListOperator()
            : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
        {
        }

        public PdfBeginMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties)
            : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
        {
            // The constructor assigns both fields directly and bypasses the setters' null and type
            // checks.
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
                // Only names and dictionaries pass. A number, string or array raises
                // ArgumentOutOfRangeException, and the field keeps its old value.
                if (value.Type != PdfCosObjectType.Name && value.Type != PdfCosObjectType.Dictionary)
                {
                    throw new ArgumentOutOfRangeException("Properties", "Properties must be either a COS name or a COS dictionary.");
                }
                properties = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // One context serves both Save calls, each given 0L as its second argument, with the
            // tag saved before the properties.
            MenuContext writeContext = new MenuContext(0, stream, new BookmarkScope(), false);
            if (tag != null)
            {
                tag.Save(writeContext, 0L);
            }
            if (properties != null)
            {
                properties.Save(writeContext, 0L);
            }
            base.FindAction(stream);
        }
    }
}
