/*
 * Page drawing is split across three content streams: the page content stream, which ResetContent
 * refills from " q\n" (the PDF save-state operator), the storage rectangle and the page rotation;
 * the current drawing stream RemoveIcon; and a restore stream that receives " Q\n", the matching
 * restore-state operator. Clear rebuilds the page's Contents array in that order. Compress seals
 * the current drawing stream with FlateDecode and inserts a new one right after it, so later
 * drawing still lands between the two outer streams. BeginOptionalContentGroup and
 * EndOptionalContentGroup write into whichever RemoveIcon is current, so calls must be paired.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Graphics.OptionalContent;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Class that provide drawing functionality on a PdfPage.
	/// </summary>
	public class PdfPageGraphics : PdfGraphics
	{
		private PdfCosStream m_pageContentStream = null;
		private PdfCosStream m_restoreStateStream = null;

		internal PdfPageGraphics(PdfPage page)
			: base(page)
		{
			m_pageContentStream = new PdfCosStream();
			m_pageContentStream.InternalStream = new PdfBlockStream();
			m_pageContentStream.OpenPartition = true;

			m_restoreStateStream = new PdfCosStream();
			m_restoreStateStream.InternalStream = new PdfBlockStream();
			m_restoreStateStream.OpenPartition = true;
			StreamSite.CheckActivator(m_restoreStateStream.InternalStream, " Q\n");
		}

		internal PdfCosStream PageContentStream
		{
			get { return m_pageContentStream; }
			set { m_pageContentStream = value; }
		}

		internal PdfCosStream RestoreStateStream
		{
			get { return m_restoreStateStream; }
			set { m_restoreStateStream = value; }
		}

		internal void ResetContent(PdfStandardRectangle storageSize)
		{
			// Position and length both go back to zero so no bytes from an earlier reset stay
			// after the new content.
			m_pageContentStream.InternalStream.Position = 0;
			m_pageContentStream.InternalStream.SetLength(0);
			StreamSite.CheckActivator(m_pageContentStream.InternalStream, " q\n");
			// The container is cast with as, so a non-page container makes this read throw
			// NullReferenceException.
			int rotate = (this.graphicsContainer as PdfPage).Rotation;
			FunctionEditor.SelectMenuItem(m_pageContentStream.InternalStream, storageSize.LLX, storageSize.LLY, storageSize.URX, storageSize.URY, rotate);
		}

		internal override void BatchBuildConnection()
		{
			(this.graphicsContainer as PdfPage).ViewMemory = false;
			(this.graphicsContainer as PdfPage).SetGraphicsPosition(PdfPageGraphicsPosition.UnderExistingPageContent);
			(this.graphicsContainer as PdfPage).Graphics = null;

			// Contents must already be a PdfCosArray; it is emptied and given a single new stream,
			// which becomes the drawing target.
			PdfCosArray newContent = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			newContent.Clear();

			RemoveIcon = new PdfCosStream();
			RemoveIcon.InternalStream = new PdfBlockStream();
			RemoveIcon.OpenPartition = true;
			newContent.Add(RemoveIcon);
		}

		/// <summary>
		/// Compress page content stream.
		/// </summary>
		public void Compress()
		{
			// The filter entry is set before the data is replaced by FileTree.ShowControl's
			// result.
			RemoveIcon[PdfNames.Filter] = PdfNames.FlateDecode;
			RemoveIcon.InternalStream = FileTree.ShowControl(RemoveIcon.InternalStream);

			PdfCosArray content = this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

			int index = content.IndexOf(RemoveIcon);
			RemoveIcon = new PdfCosStream();
			RemoveIcon.InternalStream = new PdfBlockStream();
			RemoveIcon.OpenPartition = true;
			// Inserting at index + 1 keeps the new stream after the compressed one and before the
			// restore stream.
			content.Insert(index + 1, RemoveIcon);
		}

		/// <summary>
		/// Clear page content.
		/// </summary>
		public void Clear()
		{
			// The state stack is emptied and then given exactly one fresh state, and mcidCount
			// restarts at zero.
			this.graphicsState.Clear();
			// Restore initial values after clear
			PdfGraphicsState initialState = new PdfGraphicsState();
			initialState.DashPhase = 99999999;
			initialState.DashPattern = new double[0];
			initialState.LineCap = (PdfLineCap)99999;
			initialState.LineJoin = (PdfLineJoin)99999;
			this.mcidCount = 0;
			this.graphicsState.Push(initialState);

			RemoveIcon = new PdfCosStream();
			RemoveIcon.InternalStream = new PdfBlockStream();
			RemoveIcon.OpenPartition = true;
			// A new array replaces Contents, so streams added earlier by Compress or
			// BatchBuildConnection are no longer referenced from the page.
			PdfCosArray newContent = new PdfCosArray();
			this.graphicsContainer.ContentStreamContainer[PdfNames.Contents] = newContent;
			m_pageContentStream = new PdfCosStream();
			m_pageContentStream.InternalStream = new PdfBlockStream();
			m_pageContentStream.OpenPartition = true;
			m_restoreStateStream = new PdfCosStream();
			m_restoreStateStream.InternalStream = new PdfBlockStream();
			m_restoreStateStream.OpenPartition = true;
			StreamSite.CheckActivator(m_restoreStateStream.InternalStream, " Q\n");
			newContent.Add(m_pageContentStream);
			newContent.Add(RemoveIcon);
			newContent.Add(m_restoreStateStream);
		}

		/// <summary>
		/// Starts graphics region that belongs to an optional content group.
		/// </summary>
		/// <param name="ocg">Optional content group.</param>
		public void BeginOptionalContentGroup(PdfOptionalContentGroup ocg)
		{
			PdfPage page = this.graphicsContainer as PdfPage;
			// Group registration needs the document's OptionalContentProperties, so a page without
			// a document is rejected before any resource is changed.
			if (page.Document == null)
				throw new InvalidOperationException("The page must be included in a document before creating optional content.");

			PdfCosDictionary resources = this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
			if (properties == null)
			{
				properties = new PdfCosDictionary(); 
				resources[PdfNames.Properties] = properties;
			}

			// A second call with the same group overwrites this entry rather than adding another.
			properties[ocg.ResourceName] = ocg.CosDictionary;

			// The document list is added to on every call, while the page list is checked with
			// IndexOf first; AllowInsert is opened only for that single Add.
			page.Document.OptionalContentProperties.Groups.Add(ocg);
			if (page.OptionalContentGroups.IndexOf(ocg) == -1)
			{
				page.OptionalContentGroups.AllowInsert = true;
				page.OptionalContentGroups.Add(ocg);
				page.OptionalContentGroups.AllowInsert = false;
			}

			FunctionEditor.CloneNode(RemoveIcon.InternalStream, ocg.ResourceName);
		}

		/// <summary>
		/// Ends graphics region that belongs to an optional content group.
		/// </summary>
		public void EndOptionalContentGroup()
		{
			// This closes the region opened by BeginOptionalContentGroup in the current drawing
			// stream.
			FunctionEditor.PrintStub(RemoveIcon.InternalStream);
		}
	}
}
