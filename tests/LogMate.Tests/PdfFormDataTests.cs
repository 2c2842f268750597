using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 004_MivozaPdf's form data exchange: a filled form's values are exported and imported into
	/// another copy of the same form.
	/// </summary>
	public class PdfFormDataTests
	{
		static PdfFixedDocument FormDocument ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ();
			var field = new PdfTextBoxField ("name");
			var widget = new PdfTextBoxWidget ();
			widget.VisualRectangle = new PdfVisualRectangle (50, 100, 200, 20);
			field.Widgets.Add (widget);
			document.Pages[0].Fields.Add (field);
			return document;
		}

		[Theory]
		[InlineData (PdfFormDataFormat.FDF)]
		[InlineData (PdfFormDataFormat.XFDF)]
		[InlineData (PdfFormDataFormat.XML)]
		public void ExportedFieldDataIsImportedIntoAnotherCopy (PdfFormDataFormat format)
		{
			PdfFixedDocument filled = FormDocument ();
			(filled.Form.Fields["name"] as PdfTextBoxField).Text = "Ada Lovelace";
			var data = new MemoryStream ();
			filled.Form.ExportData (data, format, "form.pdf");

			PdfFixedDocument fresh = FormDocument ();
			fresh.Form.ImportData (new MemoryStream (data.ToArray ()), format);
			var saved = new MemoryStream ();
			fresh.Save (saved);
			var loaded = new PdfFixedDocument (new MemoryStream (saved.ToArray ()));
			Assert.Equal ("Ada Lovelace", (loaded.Form.Fields["name"] as PdfTextBoxField).Text);
		}
	}
}
