/*
 * Keeps the rows of one table and each row's Table reference in step: a row gets the table when
 * inserted or replaced and loses it when removed. AddRowWithCells builds a row from mixed values,
 * choosing each cell's type from the value's runtime type and letting the table create the cell
 * when its default cell has that type.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableRowCollection : Collection<PdfFlowTableRow>
    {
        /// <summary>
        /// Owning table, set at construction and given to every row added.
        /// </summary>
        private PdfFlowTableContent m_table;

        internal PdfFlowTableRowCollection(PdfFlowTableContent table)
        {
            this.m_table = table;
        }

        protected override void InsertItem(int index, PdfFlowTableRow newItem)
        {
            // Set before insertion so the row knows its table once it is in the list.
            newItem.Table = m_table;
            base.InsertItem(index, newItem);
        }

        protected override void SetItem(int index, PdfFlowTableRow newItem)
        {
            newItem.Table = m_table;
            base.SetItem(index, newItem);
        }


        protected override void RemoveItem(int index)
        {
            // The row is detached before it leaves the list.
            base[index].Table = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }

        public PdfFlowTableRow Add()
        {
            // New empty row; base.Add runs InsertItem, which assigns Table again.
            PdfFlowTableRow row = new PdfFlowTableRow();
            row.Table = m_table;
            base.Add(row);
            return row;
        }

        /// <summary>
        /// Adds one cell per value, in order. Unlike the row constructor, a null becomes an empty
        /// string cell so positions are kept. The first matching test wins: image, form XObject, an
        /// existing cell added as is, other flow content wrapped in a composite cell, and anything
        /// else as text. m_table must be set, since DefaultCell is read whenever values are given.
        /// </summary>
        public PdfFlowTableRow AddRowWithCells(params object[] cellContents)
        {
            PdfFlowTableRow row = this.Add();

            if (cellContents != null)
            {
                // Checked once before the loop; when the default cell has the value's cell type,
                // the value goes to m_table.CreateCell instead of a plain new cell.
                bool defaultIsPdfFlowTableStringCell = m_table.DefaultCell is PdfFlowTableStringCell;
                bool defaultIsPdfFlowTableImageCell = m_table.DefaultCell is PdfFlowTableImageCell;
                bool defaultIsPdfFlowTableFormXObjectCell = m_table.DefaultCell is PdfFlowTableFormXObjectCell;

                for (int i = 0; i < cellContents.Length; i++)
                {
                    if (cellContents[i] == null)
                    {
                        row.Cells.Add(new PdfFlowTableStringCell());
                        continue;
                    }

                    if (cellContents[i] is PdfImage)
                    {
                        if (defaultIsPdfFlowTableImageCell)
                        {
                            row.Cells.Add(m_table.CreateCell(cellContents[i]));
                        }
                        else
                        {
                            row.Cells.Add(new PdfFlowTableImageCell((PdfImage) cellContents[i]));
                        }

                        continue;
                    }

                    if (cellContents[i] is PdfFormXObject)
                    {
                        if (defaultIsPdfFlowTableFormXObjectCell)
                        {
                            row.Cells.Add(m_table.CreateCell(cellContents[i]));
                        }
                        else
                        {
                            row.Cells.Add(new PdfFlowTableFormXObjectCell((PdfFormXObject) cellContents[i]));
                        }

                        continue;
                    }


                    if (cellContents[i] is PdfFlowTableCell)
                    {
                        row.Cells.Add(cellContents[i] as PdfFlowTableCell);
                        continue;
                    }

                    if (cellContents[i] is PdfFlowContent)
                    {
                        PdfFlowTableCompositeCell cell = new PdfFlowTableCompositeCell();
                        cell.Content.Add(cellContents[i] as PdfFlowContent);
                        row.Cells.Add(cell);
                        continue;
                    }


                    if (defaultIsPdfFlowTableStringCell)
                    {
                        row.Cells.Add(m_table.CreateCell(cellContents[i]));
                    }
                    else
                    {
                        // Fallback for any other value: its ToString text in a new string cell.
                        row.Cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
                    }
                }
            }

            return row;
        }
    }
}
