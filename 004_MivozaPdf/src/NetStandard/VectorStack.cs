/*
 * Walks a PDF content stream operator by operator in one of two modes chosen by NavigateMenu. With
 * the flag off, it collects the /Contents strings of marked-content sections whose property
 * dictionary has /Subtype /BatesN into RebuildTreeNode. For that it parses each Form XObject it
 * meets with a child parser and appends the child's strings. With the flag on, it copies the raw
 * bytes of every operator into NavigateResource, except those inside a /BatesN section. The result
 * is the same content with those sections removed. The list of forms being parsed is shared across
 * nested parsers so that a form cannot be entered twice.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class VectorStack : PdfContentParser
	{
		/// <summary>
		/// Mode switch read by HandleOperator: true copies the operator bytes in ChangePath, false
		/// collects strings in RebuildImage.
		/// </summary>
		private bool wrapperAvailable;

		/// <summary>
		/// Scratch buffer of 16384 bytes; ChangePath moves operator bytes in chunks of at most this
		/// size.
		/// </summary>
		private byte[] activeLock;

		/// <summary>
		/// Receives the copied bytes of every operator kept by ChangePath.
		/// </summary>
		private PdfBlockStream lineLength;

		/// <summary>
		/// Nesting depth of marked content inside a /BatesN section; 0 means no such section is
		/// open and bytes are copied.
		/// </summary>
		private int parentManager;

		/// <summary>
		/// Stream offset of the BDC that opened the current /BatesN section, or -1 when none is
		/// open; ChangePath uses it to drop the closing EMC.
		/// </summary>
		private long variableAvailable;

		private List<string> keywordsSet;

		/// <summary>
		/// Forms currently being parsed, innermost last; nested parsers get this same list object,
		/// so the check in IsOpenForm covers the whole chain of nesting.
		/// </summary>
		private List<PdfCosStream> openForms;

		internal VectorStack()
		{
			this.keywordsSet = new List<string>();
			this.openForms = new List<PdfCosStream>();
			this.lineLength = new PdfBlockStream();
			this.activeLock = new byte[16384];
			this.parentManager = 0;
			this.variableAvailable = -1L;
		}

		internal bool NavigateMenu
		{
			get
			{
				return this.wrapperAvailable;
			}
			set
			{
				this.wrapperAvailable = value;
			}
		}

		internal PdfBlockStream NavigateResource
		{
			get
			{
				return this.lineLength;
			}
			set
			{
				this.lineLength = value;
			}
		}

		internal List<string> RebuildTreeNode
		{
			get
			{
				return this.keywordsSet;
			}
		}

		public override void HandleOperator(Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (this.wrapperAvailable)
			{
				ChangePath(op, doubleOperands, objectOperands);
			}
			else
			{
				RebuildImage(op, doubleOperands, objectOperands);
			}
		}

		internal void RebuildImage(Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType currentAddress, double[] nextLine, List<PdfCosObject> userDataSet)
		{
			if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.DisplayXObject)
			{
				PdfCosName key = userDataSet[0] as PdfCosName;
				PdfCosStream pdfCosStream = FindXObjectInResources(base.context as PdfCosDictionary, key);
				if (pdfCosStream != null)
				{
					string text = pdfCosStream.ExtractRegistry("/Subtype", "");
					// Skipping a form that is already open stops endless recursion when a form
					// draws itself directly or through other forms.
					if (text == "/Form" && !IsOpenForm(pdfCosStream))
					{
						VectorStack formParser = new VectorStack();
						formParser.openForms = this.openForms;
						// /Parent points at the current context only while the nested parse runs
						// and is set back to null afterwards.
						pdfCosStream[PdfNames.Parent] = base.context as PdfCosDictionary;
						formParser.Context = pdfCosStream;
						formParser.NavigateMenu = this.wrapperAvailable;
						this.openForms.Add(pdfCosStream);
						try
						{
							formParser.ParseContent(pdfCosStream.DecodedStream, false, true);
						}
						finally
						{
							// Pops in finally so the shared stack stays balanced even when the
							// nested parse throws.
							this.openForms.RemoveAt(this.openForms.Count - 1);
						}
						pdfCosStream[PdfNames.Parent] = null;
						// The child's strings follow the ones already found, so the order of the
						// list matches the order in the stream.
						int i = 0;
						while (i < formParser.RebuildTreeNode.Count)
						{
							this.keywordsSet.Add(formParser.RebuildTreeNode[i]);
							i++;
						}
					}
				}
			}
			else if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginImage)
			{
				base.categoryMap.DisposePane(this.workBuffer, 0L, 0);
				// The first byte after ID; a CR followed by LF counts as one end-of-line, so the
				// LF is consumed as well.
				int num2 = base.categoryMap.BatchBuildConnection.ReadByte();
				if (num2 == 13 && base.categoryMap.BatchBuildConnection.Peek() == 10)
				{
					num2 = base.categoryMap.BatchBuildConnection.ReadByte();
				}
				// Previous byte, used to check what comes right before a candidate 'E'.
				int num3 = 0;
				while (num2 != -1)
				{
					if (num2 == 69)
					{
						num2 = base.categoryMap.BatchBuildConnection.ReadByte();
						// Inline image data ends at 'E' (69) then 'I' (73). The byte after the 'I'
						// must pass ReduceTreeNode, and so must the byte before the 'E', unless it
						// is '>' (62) or '~' (126). This keeps an "EI" inside the image bytes from
						// ending the scan. The loop also stops at end of stream (-1).
						if (num2 == 73 && OutlineResolver.ReduceTreeNode(base.categoryMap.BatchBuildConnection.Peek()) && (OutlineResolver.ReduceTreeNode(num3) || num3 == 62 || num3 == 126))
						{
							break;
						}
					}
					num3 = num2;
					num2 = base.categoryMap.BatchBuildConnection.ReadByte();
				}
			}
			else if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginMarkedContentPropertyList && userDataSet.Count > 1)
			{
				// Only an inline property dictionary is checked; a property-list operand that is
				// not a dictionary becomes null here and is ignored. Empty /Contents strings are
				// not added.
				PdfCosDictionary pdfCosDictionary = userDataSet[1] as PdfCosDictionary;
				if (pdfCosDictionary != null && pdfCosDictionary.ExtractRegistry("/Subtype", "") == "/BatesN")
				{
					string text2 = pdfCosDictionary.ExtractRegistry("/Contents", "");
					if (text2 != "")
					{
						this.keywordsSet.Add(text2);
					}
				}
			}
		}

		private bool IsOpenForm(PdfCosStream form)
		{
			foreach (PdfCosStream openForm in this.openForms)
			{
				if (object.ReferenceEquals(openForm, form))
				{
					return true;
				}
			}
			return false;
		}

		internal void ChangePath(Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType currentAddress, double[] nextLine, List<PdfCosObject> userDataSet)
		{
			// Byte length of this operator with its operands, taken before any other processing.
			long num = base.operatorEndIndex - base.operatorStartIndex;
			if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
			{
				// Example: BDC with /BatesN sets depth 1 and records its offset, a nested BMC
				// makes it 2, and two EMCs take it back to 0. None of these operators is copied.
				if (this.parentManager > 0)
				{
					this.parentManager++;
				}
				else if (userDataSet.Count > 1)
				{
					PdfCosDictionary pdfCosDictionary = userDataSet[1] as PdfCosDictionary;
					if (pdfCosDictionary != null && pdfCosDictionary.ExtractRegistry("/Subtype", "") == "/BatesN")
					{
						this.parentManager++;
						this.variableAvailable = base.operatorStartIndex;
					}
				}
			}
			else if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginMarkedContent)
			{
				if (this.parentManager > 0)
				{
					this.parentManager++;
				}
			}
			else if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndMarkedContent && this.parentManager > 0)
			{
				this.parentManager--;
			}
			if (this.parentManager == 0)
			{
				// An operator is copied unless it is the EMC that just closed a /BatesN section
				// (depth 0 with an offset still recorded).
				if (currentAddress != Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndMarkedContent || (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndMarkedContent && this.variableAvailable < 0))
				{
					base.HandleOperator(currentAddress, nextLine, userDataSet);
					// Rewinds to the operator's start and copies its exact bytes from the source.
					// The number of bytes actually read decides how much is written.
					base.categoryMap.BatchBuildConnection.Position = base.operatorStartIndex;
					while (num > 0)
					{
						int num2 = (int)Math.Min(num, this.activeLock.Length);
						num2 = base.categoryMap.BatchBuildConnection.Read(this.activeLock, 0, num2);
						this.lineLength.Write(this.activeLock, 0, num2);
						num -= num2;
					}
				}
				// The closing EMC was skipped above; clearing the offset lets later EMCs outside
				// any section be copied again.
				if (currentAddress == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndMarkedContent && this.variableAvailable >= 0)
				{
					this.variableAvailable = -1L;
				}
			}
		}
	}
}
