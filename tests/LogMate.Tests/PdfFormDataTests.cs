using System.Diagnostics;
using System.IO;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Standards;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 004_MivozaPdf's form data exchange (a filled form's values are exported and imported into
	/// another copy of the same form) and PDF/A output.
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

		[Fact]
		public void PdfADocumentIdentifiesItsPartAndHasAnOutputIntent ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ();
			var stream = new MemoryStream ();
			document.BeginSave (stream, new PdfAFormatter (PdfAFormat.PdfA2b));
			document.EndSave ();
			string file = Path.Combine (Path.GetTempPath (), "pdfa-" + System.Guid.NewGuid ().ToString ("N") + ".pdf");
			File.WriteAllBytes (file, stream.ToArray ());

			var info = new ProcessStartInfo ("pdfinfo", "-meta " + file) { RedirectStandardOutput = true };
			string meta;
			using (var p = Process.Start (info)) {
				meta = p.StandardOutput.ReadToEnd ();
				p.WaitForExit ();
				Assert.Equal (0, p.ExitCode);
			}
			Assert.Contains ("<pdfaid:part>2</pdfaid:part>", meta);
			Assert.Contains ("<pdfaid:conformance>B</pdfaid:conformance>", meta);
			string text = Encoding.ASCII.GetString (stream.ToArray ());
			Assert.Contains ("/OutputIntents", text);
			Assert.Contains ("/GTS_PDFA1", text);
		}
	}
}
