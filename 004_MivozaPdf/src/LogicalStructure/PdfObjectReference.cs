using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Represents the structure element child that references PDF structure element entry.
	/// </summary>
	public class PdfObjectReference : IPdfStructureElementContent
	{
		#region Private fields
		private PdfCosDictionary _cosDictionary;
		private PdfPage _page;
		#endregion

		#region Public methods
		/// <summary>
		/// Initializes a new instance of <see cref="PdfObjectReference"/> class.
		/// </summary>
		public PdfObjectReference()
		{
			_cosDictionary = new PdfCosDictionaryContainer();
			// A fresh dictionary is tagged as an object reference; the internal constructor keeps
			// whatever type entry the wrapped dictionary already has.
			_cosDictionary[PdfNames.Type] = PdfNames.OBJR;
		}
		#endregion

		#region Internal constructors
		internal PdfObjectReference(PdfCosDictionary cosDictionary)
		{
			_cosDictionary = cosDictionary;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets PDF object associated with the instance of <see cref="PdfObjectReference"/>.
		/// </summary>
		public PdfCosObject CosContent
		{
			get { return _cosDictionary; }
		}

		/// <summary>
		/// Gets or sets page object associated with <see cref="PdfObjectReference"/> structure element.
		/// </summary>
		public PdfPage Page
		{
			get { return _page; }
			set
			{
				_page = value;
				// Assigning null removes the page link from the dictionary instead of leaving a
				// stale page entry behind.
				_cosDictionary[PdfNames.Pg] = _page == null ? null : _page.CosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets PDF entry associated with <see cref="PdfObjectReference"/> structure element.
		/// </summary>
		public PdfCosDictionaryContainer Stream
		{
			// Returns null when the entry is missing or holds another kind of object, so a null
			// result does not prove the key is absent.
			get { return _cosDictionary[PdfNames.Obj] as PdfCosDictionaryContainer; }
			set { _cosDictionary[PdfNames.Obj] = value; }
		}
		#endregion
	}
}
