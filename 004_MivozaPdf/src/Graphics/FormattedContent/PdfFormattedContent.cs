// Formatted content: paragraphs of styled text blocks, wrapped into lines for a width. Missing
// from the tree; written from its callers (the program's PDF reports, PdfGraphics, the flow
// document). Lines are the library's Disk objects (collected in ContextSettings).
using System;
using System.Collections.Generic;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Formatted content: a list of paragraphs.
	/// </summary>
	public class PdfFormattedContent
	{
		private PdfFormattedParagraphCollection paragraphs;
		private List<double> paragraphHeights = new List<double>();
		private double wrapWidth;

		/// <summary>
		/// Empty content.
		/// </summary>
		public PdfFormattedContent()
		{
			paragraphs = new PdfFormattedParagraphCollection();
		}

		/// <summary>
		/// A copy of source (the paragraphs are copied, the blocks are shared).
		/// </summary>
		public PdfFormattedContent(PdfFormattedContent source) : this()
		{
			foreach (PdfFormattedParagraph paragraph in source.Paragraphs)
				paragraphs.Add(new PdfFormattedParagraph(paragraph));
			StructureElement = source.StructureElement;
		}

		/// <summary>The paragraphs.</summary>
		public PdfFormattedParagraphCollection Paragraphs
		{
			get { return paragraphs; }
		}

		/// <summary>Structure element of the content (tagged PDF).</summary>
		public PdfStructureElement StructureElement { get; set; }

		/// <summary>
		/// Height of each paragraph after the last Wrap.
		/// </summary>
		public List<double> ParagraphHeights
		{
			get { return paragraphHeights; }
		}

		/// <summary>
		/// Height of the content after the last Wrap.
		/// </summary>
		public double Height
		{
			get
			{
				double height = 0;
				foreach (double h in paragraphHeights)
					height += h;
				return height;
			}
		}

		/// <summary>
		/// The width of the last wrap.
		/// </summary>
		internal double RemoveIcon
		{
			get { return wrapWidth; }
		}

		/// <summary>
		/// The text of the paragraphs, one a line.
		/// </summary>
		public override string ToString()
		{
			List<string> texts = new List<string>();
			foreach (PdfFormattedParagraph paragraph in paragraphs)
				texts.Add(paragraph.ToString());
			return string.Join("\n", texts);
		}

		/// <summary>
		/// Wraps the paragraphs to width and measures them (ParagraphHeights, Height).
		/// </summary>
		public void Wrap(double width)
		{
			SplitPackage(width);
		}

		/// <summary>
		/// Breaks the paragraphs into lines of at most width. A width of zero (content drawn with
		/// no layout width) keeps the width of the last wrap; content never wrapped is not broken.
		/// </summary>
		internal ContextSettings SplitPackage(double width)
		{
			if (width <= 0)
				width = wrapWidth > 0 ? wrapWidth : double.MaxValue;
			wrapWidth = width;
			paragraphHeights = new List<double>();
			ContextSettings lines = new ContextSettings();
			foreach (PdfFormattedParagraph paragraph in paragraphs)
			{
				int first = lines.Count;
				BreakParagraph(paragraph, width, lines);
				double height = 0;
				for (int i = first; i < lines.Count; i++)
					height += LineAdvance(lines[i]);
				paragraphHeights.Add(height);
			}
			return lines;
		}

		/// <summary>
		/// Vertical space a line takes, spacing before and after its paragraph included.
		/// </summary>
		private static double LineAdvance(Disk line)
		{
			PdfFormattedParagraph paragraph = line.AddDockingPane;
			double advance = 0;
			if (line.ShowGroup)
				advance += paragraph.SpacingBefore;
			if (line.DeleteSolution)
				return advance + paragraph.SpacingAfter + line.RemoveAddin;
			switch (paragraph.LineSpacingMode)
			{
				case PdfFormattedParagraphLineSpacing.Exact:
					return advance + paragraph.LineSpacing;
				case PdfFormattedParagraphLineSpacing.Multiple:
					return advance + line.RemoveAddin * paragraph.LineSpacing;
				default:
					return advance + line.RemoveAddin;
			}
		}

		/// <summary>
		/// Number of lines that fit in height.
		/// </summary>
		internal int SplitProject(double height)
		{
			double fitHeight;
			return SplitProject(height, out fitHeight);
		}

		/// <summary>
		/// Number of lines that fit in height, and the height they take.
		/// </summary>
		internal int SplitProject(double height, out double fitHeight)
		{
			ContextSettings lines = SplitPackage(wrapWidth);
			return FitLines(lines, height, out fitHeight);
		}

		private static int FitLines(ContextSettings lines, double height, out double fitHeight)
		{
			fitHeight = 0;
			int count = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				double advance = LineAdvance(lines[i]);
				if (fitHeight + advance > height + 0.001)
					break;
				fitHeight += advance;
				count++;
			}
			return count;
		}

		/// <summary>
		/// Set on content cut off by SplitByBox: its wrap is kept when flow content takes it.
		/// </summary>
		internal bool DisposePane { get; set; }

		/// <summary>
		/// The paragraphs of content cut off by SplitByBox, each with whether it was cut.
		/// </summary>
		internal List<PdfFormattedContentPiece> SplitMenu { get; } = new List<PdfFormattedContentPiece>();

		/// <summary>
		/// Forgets the last wrap.
		/// </summary>
		internal void ClearWordWrapState()
		{
			wrapWidth = 0;
			paragraphHeights = new List<double>();
		}

		/// <summary>
		/// Cuts off the lines that fit in width by height and returns them as new content; this
		/// content keeps the rest. A paragraph cut between two lines is split in two. Null when
		/// not one line fits.
		/// </summary>
		internal PdfFormattedContent SplitByBox(double width, double height, bool keepWrapState)
		{
			ContextSettings lines = SplitPackage(width);
			double fitHeight;
			int fit = FitLines(lines, height, out fitHeight);
			if (fit == 0)
				return null;

			PdfFormattedContent head = new PdfFormattedContent();
			head.StructureElement = StructureElement;
			head.DisposePane = keepWrapState;
			PdfFormattedParagraph cut = fit < lines.Count && !lines[fit].ShowGroup ? lines[fit].AddDockingPane : null;
			PdfFormattedParagraph next = fit < lines.Count ? lines[fit].AddDockingPane : null;
			while (paragraphs.Count > 0 && paragraphs[0] != next)
			{
				head.paragraphs.Add(paragraphs[0]);
				head.SplitMenu.Add(new PdfFormattedContentPiece(paragraphs[0], false));
				paragraphs.RemoveAt(0);
			}
			if (cut != null)
			{
				PdfFormattedParagraph first = new PdfFormattedParagraph(cut);
				PdfFormattedParagraph rest = new PdfFormattedParagraph(cut);
				first.Blocks.Clear();
				rest.Blocks.Clear();
				rest.SpacingBefore = 0;
				for (int i = 0; i < lines.Count; i++)
				{
					if (lines[i].AddDockingPane != cut)
						continue;
					foreach (PdfFormattedBlock block in lines[i].ShowControl)
						if (block != cut.Bullet)
							(i < fit ? first : rest).Blocks.Add(block);
				}
				head.paragraphs.Add(first);
				head.SplitMenu.Add(new PdfFormattedContentPiece(first, true));
				paragraphs[0] = rest;
			}
			if (keepWrapState)
				head.Wrap(width);
			ClearWordWrapState();
			return head;
		}

		private static void BreakParagraph(PdfFormattedParagraph paragraph, double width, ContextSettings lines)
		{
			List<PdfFormattedBlock> words = new List<PdfFormattedBlock>();
			foreach (PdfFormattedBlock block in paragraph.Blocks)
			{
				PdfFormattedTextBlock text = block as PdfFormattedTextBlock;
				if (text != null && !(text is StoreSite))
					words.AddRange(text.SplitIntoWords());
				else
					words.Add(block);
			}

			Disk line = NewLine(paragraph, true);
			double available = Available(line, width);
			int index = 0;
			while (index < words.Count)
			{
				PdfFormattedBlock word = words[index];
				PdfFormattedTextBlock textWord = word as PdfFormattedTextBlock;
				bool hardBreak = textWord != null && textWord.Text.EndsWith("\n");
				if (hardBreak)
				{
					textWord = textWord.CreateSubBlock(0, textWord.Text.Length - 1);
					word = textWord;
				}
				double wordWidth = WidthWithoutTrailingSpaces(word);
				if (line.ShowControl.Count > 0 && line.DeployFunction + wordWidth > available)
				{
					Finish(line, paragraph, width, false, false, lines);
					line = NewLine(paragraph, false);
					available = Available(line, width);
					continue;
				}
				if (line.ShowControl.Count == 0 && wordWidth > available && textWord != null && textWord.Text.Length > 1)
				{
					// A word longer than the line is cut where it stops fitting.
					int fit = 1;
					while (fit < textWord.Text.Length && WidthWithoutTrailingSpaces(textWord.CreateSubBlock(0, fit + 1)) <= available)
						fit++;
					line.ShowControl.Add(textWord.CreateSubBlock(0, fit));
					words[index] = textWord.CreateSubBlock(fit, textWord.Text.Length - fit);
					Finish(line, paragraph, width, false, false, lines);
					line = NewLine(paragraph, false);
					available = Available(line, width);
					continue;
				}
				line.ShowControl.Add(word);
				index++;
				if (hardBreak)
				{
					Finish(line, paragraph, width, false, true, lines);
					line = NewLine(paragraph, false);
					available = Available(line, width);
				}
			}
			if (line.ShowControl.Count > 0 || lines.Count == 0 || line.ShowGroup)
				Finish(line, paragraph, width, true, false, lines);
			else if (lines.Count > 0 && lines[lines.Count - 1].AddDockingPane == paragraph)
				lines[lines.Count - 1].DeleteSolution = true;
		}

		private static Disk NewLine(PdfFormattedParagraph paragraph, bool first)
		{
			Disk line = new Disk();
			line.AddDockingPane = paragraph;
			line.ShowGroup = first;
			return line;
		}

		/// <summary>
		/// Width left for the blocks of a line (indents and bullet taken off).
		/// </summary>
		private static double Available(Disk line, double width)
		{
			PdfFormattedParagraph paragraph = line.AddDockingPane;
			double available = width - paragraph.LeftIndentation - paragraph.RightIndentation;
			if (paragraph.Bullet != null && !line.ShowGroup)
				available -= paragraph.Bullet.IncreasePath;
			if (line.ShowGroup)
				available -= Math.Max(0, paragraph.FirstLineIndent);
			else
				available -= Math.Max(0, -paragraph.FirstLineIndent);
			return Math.Max(available, 0);
		}

		private static double WidthWithoutTrailingSpaces(PdfFormattedBlock block)
		{
			PdfFormattedTextBlock text = block as PdfFormattedTextBlock;
			if (text == null || !text.Text.EndsWith(" "))
				return block.IncreasePath;
			string trimmed = text.Text.TrimEnd(' ');
			return trimmed.Length == 0 ? 0 : text.CreateSubBlock(0, trimmed.Length).IncreasePath;
		}

		private static void Finish(Disk line, PdfFormattedParagraph paragraph, double width, bool last, bool hardBreak, ContextSettings lines)
		{
			if (line.ShowGroup && paragraph.Bullet != null)
				line.ShowControl.Insert(0, paragraph.Bullet);
			line.NavigateAction();
			line.DeleteSolution = last;
			line.ExtractPciture = hardBreak;
			double available = Available(line, width);
			line.IncreaseFile = available;
			line.ReplaceConfig = Disk.ChangeToolbar(line, width);

			// Justified lines share the free width between the blocks that hold spaces.
			double contentWidth = 0;
			int spaces = 0;
			foreach (PdfFormattedBlock block in line.ShowControl)
			{
				block.ShowReference = block.IncreasePath;
				contentWidth += block.IncreasePath;
				PdfFormattedTextBlock text = block as PdfFormattedTextBlock;
				if (text != null)
					foreach (char c in text.Text.TrimEnd(' '))
						if (c == ' ')
							spaces++;
			}
			if (paragraph.HorizontalAlign == PdfStringHorizontalAlign.Justified && !last && !hardBreak && spaces > 0)
			{
				double extra = available - contentWidth;
				foreach (PdfFormattedBlock block in line.ShowControl)
				{
					PdfFormattedTextBlock text = block as PdfFormattedTextBlock;
					if (text == null)
						continue;
					int blockSpaces = 0;
					foreach (char c in text.Text.TrimEnd(' '))
						if (c == ' ')
							blockSpaces++;
					block.ShowReference = block.IncreasePath + extra * blockSpaces / spaces;
				}
			}
			lines.Add(line);
		}
	}
}
