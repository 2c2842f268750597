using System;
using System.Diagnostics;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Utilities;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 004_MivozaPdf's jobs beyond the fixed page: barcodes, merging, encryption, forms, annotations
	/// and the outline. Each writes a file that poppler reads back.
	/// </summary>
	public class PdfJobsTests
	{
		static string Poppler (string tool, string args)
		{
			var info = new ProcessStartInfo (tool, args) { RedirectStandardOutput = true, RedirectStandardError = true };
			using (var p = Process.Start (info)) {
				string output = p.StandardOutput.ReadToEnd ();
				string error = p.StandardError.ReadToEnd ();
				p.WaitForExit ();
				Assert.True (p.ExitCode == 0, tool + " failed: " + error);
				return output;
			}
		}

		static string TempPdf (string name) => Path.Combine (Path.GetTempPath (), "pdfjobs-" + name + "-" + Guid.NewGuid ().ToString ("N") + ".pdf");

		static PdfFixedDocument TextDocument (string text, int pages = 1)
		{
			var document = new PdfFixedDocument ();
			var font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 12);
			var brush = new PdfBrush (PdfRgbColor.Black);
			for (int i = 0; i < pages; i++) {
				PdfPage page = document.Pages.Add ();
				page.Graphics.DrawString (text + " " + (i + 1), font, brush, 50, 50);
			}
			return document;
		}

		static byte[] Save (PdfFixedDocument document)
		{
			var stream = new MemoryStream ();
			document.Save (stream);
			return stream.ToArray ();
		}

		[Fact]
		public void BarcodesDrawTheirBarsAndCaption ()
		{
			var document = new PdfFixedDocument ();
			PdfPage page = document.Pages.Add ();
			var code128 = new PdfCode128Barcode ("LOGMATE 2026");
			page.Graphics.DrawBarcode (code128, 50, 50);
			var code39 = new PdfCode39Barcode ("ABC-123");
			page.Graphics.DrawBarcode (code39, 50, 150);
			page.Graphics.DrawBarcode (new PdfDataMatrixBarcode { Data = "LogMate" }, 50, 250);
			Assert.True (code128.Width > 0 && code39.Height > code39.YDimension);
			Assert.Throws<PdfBarcodeException> (() => code39.Data = "lower case");

			string file = TempPdf ("barcodes");
			File.WriteAllBytes (file, Save (document));
			string text = Poppler ("pdftotext", file + " -");
			Assert.Contains ("LOGMATE 2026", text);
			Assert.Contains ("ABC-123", text);
		}

		[Fact]
		public void MergerAppendsThePagesOfEachFile ()
		{
			var merger = new PdfMerger ();
			merger.AppendFile (new MemoryStream (Save (TextDocument ("First", 2))));
			merger.AppendFile (new MemoryStream (Save (TextDocument ("Second"))));
			string file = TempPdf ("merged");
			using (var output = File.Create (file))
				merger.Save (output);

			Assert.Matches (@"Pages:\s+3\n", Poppler ("pdfinfo", file));
			string text = Poppler ("pdftotext", file + " -");
			Assert.Contains ("First 2", text);
			Assert.Contains ("Second 1", text);
		}

		[Fact]
		public void EncryptorLocksAndUnlocksAFile ()
		{
			var encrypted = new MemoryStream ();
			var handler = new PdfAesSecurityHandler { UserPassword = "user", OwnerPassword = "owner" };
			PdfEncryptor.EncryptFile (new MemoryStream (Save (TextDocument ("Secret"))), encrypted, handler);
			string file = TempPdf ("encrypted");
			File.WriteAllBytes (file, encrypted.ToArray ());
			Assert.Matches (@"Encrypted:\s+yes", Poppler ("pdfinfo", "-upw user " + file));
			Assert.Contains ("Secret 1", Poppler ("pdftotext", "-upw user " + file + " -"));

			var decrypted = new MemoryStream ();
			PdfEncryptor.DecryptFile (new MemoryStream (encrypted.ToArray ()), "user", decrypted);
			string plain = TempPdf ("decrypted");
			File.WriteAllBytes (plain, decrypted.ToArray ());
			Assert.Matches (@"Encrypted:\s+no", Poppler ("pdfinfo", plain));
		}

		[Fact]
		public void FormFieldsAreFilledAndReadBack ()
		{
			PdfFixedDocument document = TextDocument ("Form");
			var field = new PdfTextBoxField ("name");
			var widget = new PdfTextBoxWidget ();
			widget.VisualRectangle = new PdfVisualRectangle (50, 100, 200, 20);
			field.Widgets.Add (widget);
			document.Pages[0].Fields.Add (field);
			field.Text = "Ada Lovelace";

			byte[] saved = Save (document);
			var loaded = new PdfFixedDocument (new MemoryStream (saved));
			Assert.Equal ("Ada Lovelace", (loaded.Form.Fields["name"] as PdfTextBoxField).Text);

			loaded.Form.FlattenFields ();
			string file = TempPdf ("form");
			File.WriteAllBytes (file, Save (loaded));
			Assert.Contains ("Ada Lovelace", Poppler ("pdftotext", file + " -"));
		}

		[Fact]
		public void AnnotationsActionsAndOutlineAreWritten ()
		{
			PdfFixedDocument document = TextDocument ("Chapter", 2);
			var link = new PdfLinkAnnotation ();
			link.VisualRectangle = new PdfVisualRectangle (50, 50, 100, 20);
			link.Action = new PdfUriAction ("https://example.org/logmate");
			document.Pages[0].Annotations.Add (link);
			var note = new PdfTextAnnotation ();
			note.Contents = "A note";
			note.Location = new PdfPoint (300, 50);
			document.Pages[1].Annotations.Add (note);

			var item = new PdfOutlineItem ();
			item.Title = "Second chapter";
			item.Destination = new PdfPageDirectDestination { Page = document.Pages[1] };
			document.Outline.Add (item);

			string file = TempPdf ("annotations");
			File.WriteAllBytes (file, Save (document));
			Poppler ("pdfinfo", file);

			var loaded = new PdfFixedDocument (new MemoryStream (File.ReadAllBytes (file)));
			Assert.Equal ("Second chapter", loaded.Outline[0].Title);
			Assert.Equal ("https://example.org/logmate", ((loaded.Pages[0].Annotations[0] as PdfLinkAnnotation).Action as PdfUriAction).URI);
			Assert.Equal ("A note", loaded.Pages[1].Annotations[0].Contents);
		}

		static PdfFormattedContent Formatted (string text, double size)
		{
			var content = new PdfFormattedContent ();
			content.Paragraphs.Add (new PdfFormattedParagraph (text, new PdfStandardFont (PdfStandardFontFace.Helvetica, size)));
			return content;
		}

		[Fact]
		public void FlowDocumentBreaksTextAndTablesAcrossPagesAndListsItsHeadings ()
		{
			var document = new PdfFlowDocument ();
			document.AddContent (new PdfFlowHeadingContent (Formatted ("Introduction", 18)) { Level = 1, AutoNumber = true });
			string sentences = string.Join (" ", System.Linq.Enumerable.Repeat ("The quick brown fox jumps over the lazy dog.", 40));
			for (int i = 0; i < 4; i++)
				document.AddContent (new PdfFlowTextContent (Formatted ("Paragraph " + i + ": " + sentences, 11)));
			document.AddContent (new PdfFlowHeadingContent (Formatted ("Details", 18)) { Level = 2, AutoNumber = true });
			var table = new PdfFlowTableContent (2) { Border = new PdfPen (PdfRgbColor.Black, 0.5) };
			table.HeaderRows.AddRowWithCells ("File", "Size");
			for (int i = 0; i < 60; i++)
				table.Rows.AddRowWithCells ("file" + i + ".txt", (i * 1024).ToString ());
			document.AddContent (table);
			document.GenerateTableOfContents (new PdfFlowDocumentTOCSettings { GenerateContentsPage = true });
			string file = TempPdf ("flow");
			using (var output = File.Create (file))
				document.Save (output);

			Assert.Matches (@"Pages:\s+4\n", Poppler ("pdfinfo", file));
			string contents = Poppler ("pdftotext", "-f 1 -l 1 " + file + " -");
			Assert.Contains ("1.1. Details", contents);
			string body = Poppler ("pdftotext", "-f 2 " + file + " -");
			Assert.Contains ("Paragraph 3: The quick brown fox", body);
			Assert.Contains ("1.1. Details", body);
			string last = Poppler ("pdftotext", "-f 4 -layout " + file + " -");
			Assert.Matches (@"^\s*File\s+Size", last);
			Assert.Contains ("file59.txt", last);
			Assert.Equal ("1. Introduction", new PdfFixedDocument (File.OpenRead (file)).Outline[0].Title);
		}

		[Fact]
		public void TaggedFlowDocumentWritesAStructureTreeReadersFollow ()
		{
			var document = new PdfFlowDocument (new PdfFlowDocumentDefaults { EnableAutomaticTagging = true });
			document.AddContent (new PdfFlowHeadingContent (Formatted ("Tagged heading", 18)) { Level = 1 });
			document.AddContent (new PdfFlowTextContent (Formatted ("A tagged paragraph.", 11)));
			var table = new PdfFlowTableContent (2);
			table.HeaderRows.AddRowWithCells ("Name", "Size");
			table.Rows.AddRowWithCells ("a.txt", "12");
			document.AddContent (table);
			string file = TempPdf ("tagged");
			using (var output = File.Create (file))
				document.Save (output);

			string structure = Poppler ("pdfinfo", "-struct " + file);
			Assert.Matches (@"^Document\n  Part\n    H1", structure);
			Assert.Contains ("TH", structure);
			Assert.Contains ("TD", structure);
		}

		[Fact]
		public void PortfolioEmbedsItsFilesWithSchemaAndFolders ()
		{
			var portfolio = new PdfPortfolio ();
			portfolio.Pages.Add ();
			var notes = new PdfPortfolioItem { FileName = "notes.txt", MimeType = "text/plain", Description = "Some notes" };
			notes.Payload = System.Text.Encoding.ASCII.GetBytes ("hello portfolio");
			portfolio.Items.Add (notes);
			var second = new PdfPortfolioItem { FileName = "a.txt" };
			second.Payload = System.Text.Encoding.ASCII.GetBytes ("second");
			portfolio.Items.Add (second);
			portfolio.DisplayMode = PdfPortfolioDisplayMode.Tile;
			var schema = new PdfPortfolioAttributeDefinitions ();
			schema ["Case Id"] = new PdfPortfolioAttributeDefinition (PdfPortfolioAttributeDefinitionType.String, "Case Id");
			portfolio.Schema = schema;
			var attributes = new PdfPortfolioItemAttributes ();
			attributes ["Case Id"] = new Mivoza.Pdf.Core.Cos.PdfCosString ("A-17");
			notes.Attributes = attributes;
			portfolio.RootFolder.Folders.Add (new PdfPortfolioFolder ("Logs"));
			string file = TempPdf ("portfolio");
			using (var output = File.Create (file))
				portfolio.Save (output);

			Assert.Contains ("2 embedded files", Poppler ("pdfdetach", "-list " + file));
			var loaded = new PdfPortfolio (new MemoryStream (File.ReadAllBytes (file)));
			Assert.Equal (PdfPortfolioDisplayMode.Tile, loaded.DisplayMode);
			Assert.Equal ("text/plain", loaded.Items ["notes.txt"].MimeType);
			Assert.Equal ("hello portfolio", System.Text.Encoding.ASCII.GetString (loaded.Items ["notes.txt"].Payload));
			Assert.Contains ("Case Id", loaded.Schema.Keys);
			Assert.Equal ("Logs", loaded.RootFolder.Folders [0].Name);
		}
	}
}
