/*
 * Disk holds one row of formatted blocks together with the paragraph it belongs to, some flags and
 * two stored numbers. RemoveAddin and AddMethod take the largest SplitPackage and SplitProject
 * over the blocks. DeployFunction adds up their IncreasePath values. ChangeToolbar uses that sum,
 * the paragraph's indents, its bullet and its alignment to find where the row starts.
 * NavigateAction merges neighbouring blocks that report they can be combined.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class Disk
	{
		internal Disk()
		{
			this.currentAddress = new PdfFormattedBlockCollection();
		}

		internal PdfFormattedBlockCollection ShowControl
		{
			get
			{
				return this.currentAddress;
			}
		}

		/// <summary>
		/// The maximum starts at 0, so an empty row gives 0 and negative values are never returned.
		/// </summary>
		internal double RemoveAddin
		{
			get
			{
				double max = 0.0;
				int index = 0;
				while (index < this.currentAddress.Count)
				{
					max = Math.Max(max, this.currentAddress[index].SplitPackage);
					index++;
				}
				return max;
			}
		}

		internal double AddMethod
		{
			get
			{
				double max = 0.0;
				int index = 0;
				while (index < this.currentAddress.Count)
				{
					max = Math.Max(max, this.currentAddress[index].SplitProject);
					index++;
				}
				return max;
			}
		}

		/// <summary>
		/// This total is the content width that ChangeToolbar subtracts when it centres or
		/// right-aligns the row.
		/// </summary>
		internal double DeployFunction
		{
			get
			{
				double total = 0.0;
				int index = 0;
				while (index < this.currentAddress.Count)
				{
					total += this.currentAddress[index].IncreasePath;
					index++;
				}
				return total;
			}
		}

		internal bool DeleteSolution
		{
			get
			{
				return this.nextLine;
			}
			set
			{
				this.nextLine = value;
			}
		}

		internal bool ShowGroup
		{
			get
			{
				return this.userDataSet;
			}
			set
			{
				this.userDataSet = value;
			}
		}

		internal bool ExtractPciture
		{
			get
			{
				return this.messageHeader;
			}
			set
			{
				this.messageHeader = value;
			}
		}

		internal PdfFormattedParagraph AddDockingPane
		{
			get
			{
				return this.valuesInstance;
			}
			set
			{
				this.valuesInstance = value;
			}
		}

		internal double ReplaceConfig
		{
			get
			{
				return this.syncObjectToken;
			}
			set
			{
				this.syncObjectToken = value;
			}
		}

		internal double IncreaseFile
		{
			get
			{
				return this.activeLock;
			}
			set
			{
				this.activeLock = value;
			}
		}

		/// <summary>
		/// Requires AddDockingPane to be non-null. Example: available 500, left indent 20, right
		/// indent 10, bullet 8, ShowGroup false gives lineWidth 462 and position 28. With
		/// FirstLineIndent -8 the position becomes 36, and centring with a content width of 300
		/// adds 81, giving 117.
		/// </summary>
		internal static double ChangeToolbar(Disk disk, double availableWidth)
		{
			double bulletWidth;
			if (disk.AddDockingPane.Bullet != null && !disk.ShowGroup)
			{
				bulletWidth = disk.AddDockingPane.Bullet.IncreasePath;
			}
			else
			{
				bulletWidth = 0.0;
			}
			double indent = bulletWidth;
			double lineWidth = availableWidth - disk.AddDockingPane.LeftIndentation - disk.AddDockingPane.RightIndentation - indent;
			double position = disk.AddDockingPane.LeftIndentation + indent;
			// With ShowGroup set, only a non-negative first-line indent shifts the start;
			// otherwise only a negative one does, in the opposite direction.
			if (disk.ShowGroup)
			{
				if (disk.AddDockingPane.FirstLineIndent >= 0.0)
				{
					position += disk.AddDockingPane.FirstLineIndent;
				}
			}
			else if (disk.AddDockingPane.FirstLineIndent < 0.0)
			{
				// Subtracting a negative indent moves the start right by the indent's size.
				position -= disk.AddDockingPane.FirstLineIndent;
			}
			if (disk.AddDockingPane.HorizontalAlign == PdfStringHorizontalAlign.Center)
			{
				position += (lineWidth - disk.DeployFunction) / 2.0;
			}
			else if (disk.AddDockingPane.HorizontalAlign == PdfStringHorizontalAlign.Right)
			{
				position = position + lineWidth - disk.DeployFunction;
			}
			return position;
		}

		internal void NavigateAction()
		{
			int current = 0;
			int next = 1;
			while (next < this.currentAddress.Count)
			{
				// After a merge, next is not advanced because the following block shifts down into
				// the same index. This lets a run of mergeable blocks collapse into one. Each pass
				// either removes a block or advances current, so the loop ends.
				if (this.currentAddress[current].CopyResource(this.currentAddress[next]))
				{
					this.currentAddress[current].SaveStore(this.currentAddress[next]);
					this.currentAddress.RemoveAt(next);
				}
				else
				{
					current++;
					next = current + 1;
				}
			}
		}

		private PdfFormattedBlockCollection currentAddress;

		private bool nextLine;

		private bool userDataSet;

		private bool messageHeader;

		private PdfFormattedParagraph valuesInstance;

		private double syncObjectToken;

		private double activeLock;
	}
}
