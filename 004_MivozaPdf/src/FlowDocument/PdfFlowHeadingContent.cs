/*
 * Heading text content with a level from 1 to 8, optional numbering built from a per-level prefix
 * array, and a linked heading and page that other code sets and reads. Join places the heading in
 * the tagged structure under an element named H plus the level, and tags its untagged blocks as
 * Span or Link.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents text content serving as heading, that can be added as bookmark.
    /// </summary>
    public class PdfFlowHeadingContent : PdfFlowTextContent
    {

        /// <summary>
        /// Heading level from 1 to 8. It sets how many prefix entries AllocateReference reads and
        /// the tag name built in Join.
        /// </summary>
        int m_HeadingLevel;
        bool m_AutoNumber;

        /// <summary>
        /// One counter per level, read by AllocateReference from index 0 up to the level. It starts
        /// empty.
        /// </summary>
        int[] m_HeadingPrefix;
        string m_OriginalartifactTitle;
        PdfFlowHeadingContent nextChild;
        PdfPage m_TablePage;


        /// <summary>
        /// Creates new instance of PdfFlowHeadingContent class.
        /// </summary>
        /// <param name="content">Heading content.</param>
        public PdfFlowHeadingContent(PdfFormattedContent content)
            : base(content)
        {
            m_HeadingLevel = 1;
            m_AutoNumber = false;
            m_HeadingPrefix = new int[] { };
        }

        /// <summary>
        /// Copies the source heading's settings. The prefix array reference is shared with the
        /// source, so changing one of its elements through either heading is seen by both.
        /// </summary>
        internal PdfFlowHeadingContent(PdfFlowHeadingContent headingContent)
            : base(new PdfFormattedContent(headingContent.OpenSelection))
        {
            m_HeadingLevel = headingContent.m_HeadingLevel;
            m_AutoNumber = headingContent.m_AutoNumber;
            m_HeadingPrefix = headingContent.m_HeadingPrefix;

            DestinationName = headingContent.DestinationName;
            m_OriginalartifactTitle = headingContent.m_OriginalartifactTitle;
            nextChild = headingContent.nextChild;

            m_TablePage = headingContent.m_TablePage;
        }



        /// <summary>
        /// Gets or sets heading level. Minumum level is 1 (default value). Maximum heading level is 8.
        /// </summary>
        public int Level
        {
            get { return m_HeadingLevel; }
            set
            {
                // Values outside 1 to 8 throw and leave the current level unchanged.
                if (value < 1 || value > 8)
                { throw new ArgumentOutOfRangeException("Level"); }
                m_HeadingLevel = value;
            }
        }


        /// <summary>
        /// Gets or sets if heading should be automatically numbered. Default value is false.
        /// </summary>
        public bool AutoNumber
        {
            get { return m_AutoNumber; }
            set { m_AutoNumber = value; }
        }


        internal int[] DisposeSymbol
        {
            get { return m_HeadingPrefix; }
            set { m_HeadingPrefix = value; }
        }


        /// <summary>
        /// Joins the first Level entries of the prefix, each followed by a dot, so level 3 with
        /// prefix {2, 1, 4} gives "2.1.4.". When AutoNumber is false it returns an empty string,
        /// whatever the prefix holds.
        /// </summary>
        internal string AllocateReference
        {
            get
            {
                string number = "";
                if (m_AutoNumber)
                {
                    // The prefix must hold at least Level entries here, or the indexing throws.
                    for (int i = 0; i < m_HeadingLevel; i++)
                    {
                        number = number + m_HeadingPrefix[i].ToString() + ".";
                    }
                }
                return number;
            }
        }

        internal string ExtractXmlFile
        {
            get { return m_OriginalartifactTitle; }
            set { m_OriginalartifactTitle = value; }
        }


        internal PdfFlowHeadingContent BatchBuildWindow
        {
            get { return nextChild; }
            set { nextChild = value; }
        }


        internal PdfPage RegisterGroup
        {
            get { return m_TablePage; }
            set { m_TablePage = value; }
        }

        internal override void Join(PdfStructureElement parent)
        {
            // An element set earlier is kept. Otherwise the tag is H plus the level, so level 2
            // gives H2.
            if (structureElement == null)
            {
                structureElement = new PdfStructureElement("H" + m_HeadingLevel.ToString());
            }

            parent.AppendChild(structureElement);

            for (int i = 0; i < formattedContent.Paragraphs.Count; i++)
            {
                // A paragraph that has its own element is attached as a whole. Otherwise its
                // blocks are attached one by one, directly under the heading element.
                if (formattedContent.Paragraphs[i].StructureElement == null)
                {
                    PdfFormattedBlockCollection blocks = formattedContent.Paragraphs[i].Blocks;
                    for (int j = 0; j < blocks.Count; j++)
                    {
                        // Blocks that are already tagged keep their element. An untagged block
                        // becomes Link when it carries an action and Span otherwise.
                        if (blocks[j].StructureElement == null)
                        {
                            if (blocks[j].Action == null)
                            {
                                blocks[j].StructureElement = new PdfStructureElement("Span");
                            }
                            else
                            {
                                blocks[j].StructureElement = new PdfStructureElement("Link");
                            }
                        }
                        structureElement.AppendChild(blocks[j].StructureElement);
                    }
                }
                else
                {
                    structureElement.AppendChild(formattedContent.Paragraphs[i].StructureElement);
                }
            }
        }
    }
}
