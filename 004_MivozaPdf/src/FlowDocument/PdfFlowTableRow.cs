/*
 * Holds one table row: its cells, background, minimum height and split flag, plus a reference to
 * the owning table that PdfFlowTableRowCollection sets and clears. The table supplies the fallback
 * minimum height. The row can clone itself cell by cell and attach a TR structure element under a
 * parent element.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableRow
    {
        protected PdfStructureElement structureElement;
        private PdfFlowTableContent m_table;
        private PdfFlowTableCellCollection m_cells;
        private PdfBrush m_background;
        private double m_minHeight;
        private bool m_enableRowSplit;

        public PdfFlowTableRow()
        {
            m_cells = new PdfFlowTableCellCollection(this);
            m_enableRowSplit = true;
        }

        /// <summary>
        /// Each non-null value becomes a string cell with its ToString text; nulls are skipped, so
        /// the row can have fewer cells than values.
        /// </summary>
        public PdfFlowTableRow(params object[] cellContents) : this()
        {
            if (cellContents != null)
            {
                for (int i = 0; i < cellContents.Length; i++)
                {
                    if (cellContents[i] != null)
                        m_cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
                }
            }
        }

        public PdfStructureElement StructureElement
        {
            get { return structureElement; }
            set { structureElement = value; }
        }

        /// <summary>
        /// True when any non-null cell reports HasSpecialContent; once true, || stops asking later
        /// cells, and an empty row gives false.
        /// </summary>
        internal bool RemoveIcon
        {
            get
            {
                bool retVal = false;

                for (int i = 0; i < m_cells.Count; i++)
                {
                    if (m_cells[i] != null)
                        retVal = retVal || m_cells[i].HasSpecialContent;
                }

                return retVal;
            }
        }

        public PdfFlowTableContent Table
        {
            get { return m_table; }
            internal set { m_table = value; }
        }

        public PdfFlowTableCellCollection Cells
        {
            get { return m_cells; }
        }

        public PdfBrush Background
        {
            get { return m_background; }
            set { m_background = value; }
        }

        /// <summary>
        /// Own value when above 0, else the table's MinRowHeight, else 0; an unset row in a table
        /// with MinRowHeight 12 reports 12.
        /// </summary>
        public double MinHeight
        {
            get
            {
                if (m_minHeight > 0)
                    return m_minHeight;

                if (m_table != null)
                    return m_table.MinRowHeight;

                return m_minHeight;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("MinHeight");

                m_minHeight = value;
            }
        }

        public bool EnableRowSplit
        {
            get { return m_enableRowSplit; }
            set { m_enableRowSplit = value; }
        }

        /// <summary>
        /// Clones the row and copies each cell through TestDialog; null slots stay null so the
        /// cells keep their column positions. The raw m_minHeight is copied, so a clone with 0
        /// still falls back to its own table's value. Table and structure element are not set on
        /// the clone.
        /// </summary>
        internal virtual PdfFlowTableRow SplitMenu()
        {
            PdfFlowTableRow clone = new PdfFlowTableRow();
            clone.EnableRowSplit = m_enableRowSplit;
            clone.MinHeight = m_minHeight;
            clone.Background = m_background;

            for (int i = 0; i < this.m_cells.Count; i++)
            {
                if (m_cells[i] != null)
                {
                    clone.Cells.Add(m_cells[i].TestDialog());
                }
                else
                {
                    clone.Cells.Add(null);
                }
            }

            return clone;
        }

        /// <summary>
        /// Creates the TR element on first use and appends it to parentElement, which must not be
        /// null.
        /// </summary>
        internal void DisposePane(PdfStructureElement parentElement)
        {
            if (structureElement == null)
                structureElement = new PdfStructureElement("TR");

            parentElement.AppendChild(structureElement);
        }
    }
}
