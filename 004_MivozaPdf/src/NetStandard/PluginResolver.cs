/*
 * A formatted block made of text blocks. RebuildProcess joins their texts in order, and ShowGroup
 * adds up their ShowGroup values. NavigateAction returns the joined text and can be overridden by
 * subclasses.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class PluginResolver : PdfFormattedBlock
	{
		internal PluginResolver()
		{
			this.lineLength = new List<PdfFormattedTextBlock>();
		}

		internal List<PdfFormattedTextBlock> ListForm
		{
			get
			{
				return this.lineLength;
			}
		}

		internal string RebuildProcess
		{
			get
			{
				string text = "";
				// A single block's text is returned directly without concatenation; with no blocks
				// the result is "".
				if (this.lineLength.Count == 1)
				{
					text = this.lineLength[0].Text;
				}
				else
				{
					int i = 0;
					while (i < this.lineLength.Count)
					{
						text += this.lineLength[i].Text;
						i++;
					}
				}
				return text;
			}
		}

		internal override double ShowGroup
		{
			get
			{
				double total = 0.0;
				int index = 0;
				while (index < this.lineLength.Count)
				{
					total += this.lineLength[index].ShowGroup;
					index++;
				}
				return total;
			}
		}

		public virtual string NavigateAction()
		{
			return this.RebuildProcess;
		}

		private List<PdfFormattedTextBlock> lineLength;
	}
}
