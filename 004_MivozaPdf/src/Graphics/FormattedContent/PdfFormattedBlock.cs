// Base of the blocks of a formatted paragraph (text runs and the like); missing from the tree,
// written from its callers and subclasses.
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// A block of formatted content.
	/// </summary>
	public abstract class PdfFormattedBlock
	{
		/// <summary>
		/// Action run when the block is clicked (a link).
		/// </summary>
		protected PdfAction action;

		/// <summary>
		/// Gets or sets the action run when the block is clicked.
		/// </summary>
		public PdfAction Action
		{
			get { return action; }
			set { action = value; }
		}

		/// <summary>
		/// Structure element the block belongs to (tagged PDF).
		/// </summary>
		public PdfStructureElement StructureElement { get; set; }

		/// <summary>
		/// True when the block is a paragraph's bullet.
		/// </summary>
		internal bool ShowBitmap { get; set; }

		/// <summary>
		/// Line height of the block.
		/// </summary>
		internal virtual double SplitPackage
		{
			get { return 0; }
		}

		/// <summary>
		/// Height above the baseline.
		/// </summary>
		internal virtual double SplitProject
		{
			get { return 0; }
		}

		/// <summary>
		/// Natural width.
		/// </summary>
		internal virtual double IncreasePath
		{
			get { return 0; }
		}

		/// <summary>
		/// Width in a justified line.
		/// </summary>
		internal virtual double ShowReference { get; set; }

		/// <summary>
		/// True when the block has a place where a justified line may stretch (a space).
		/// </summary>
		internal virtual bool SelectMenuItem
		{
			get { return false; }
		}

		/// <summary>
		/// True when block can be merged into this one.
		/// </summary>
		internal virtual bool CopyResource(PdfFormattedBlock block)
		{
			return false;
		}

		/// <summary>
		/// Merges block into this one.
		/// </summary>
		internal virtual void SaveStore(PdfFormattedBlock block)
		{
		}
	}
}
