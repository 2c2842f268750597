using System;
using System.Diagnostics;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Svg;
using Mivoza.Pdf.Graphics.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using SkiaSharp;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 004_MivozaPdf's core jobs: documents made, saved, opened, changed and encrypted; what they
	/// write is read back by poppler-utils.
	/// </summary>
	public class PdfTests
	{
		const string TrueTypeFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

		static readonly PdfBrush Black = new PdfBrush (new PdfRgbColor (0, 0, 0));

		// Runs a poppler tool on a file; returns what it printed.
		static string Poppler (string tool, params string[] args)
		{
			var info = new ProcessStartInfo (tool) { RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (var a in args)
				info.ArgumentList.Add (a);
			using (var p = Process.Start (info)) {
				var error = p.StandardError.ReadToEndAsync ();
				var output = p.StandardOutput.ReadToEnd ();
				p.WaitForExit ();
				Assert.True (p.ExitCode == 0, tool + ": " + error.Result);
				return output;
			}
		}

		static string File (byte[] pdf)
		{
			var file = Path.Combine (Path.GetTempPath (), "pdf-" + Guid.NewGuid () + ".pdf");
			System.IO.File.WriteAllBytes (file, pdf);
			return file;
		}

		static string Text (byte[] pdf, string password = null)
		{
			return password == null ? Poppler ("pdftotext", File (pdf), "-") : Poppler ("pdftotext", "-upw", password, File (pdf), "-");
		}

		// pdfinfo, pdffonts or pdfimages -list on the file.
		static string Info (byte[] pdf, string tool, string option = null)
		{
			return option == null ? Poppler (tool, File (pdf)) : Poppler (tool, option, File (pdf));
		}

		static byte[] Save (PdfDocument document)
		{
			var stream = new MemoryStream ();
			document.Save (stream);
			return stream.ToArray ();
		}

		static byte[] Picture (SKEncodedImageFormat format)
		{
			using (var bitmap = new SKBitmap (40, 30)) {
				using (var canvas = new SKCanvas (bitmap))
					canvas.Clear (SKColors.Red);
				using (var data = bitmap.Encode (format, 90))
					return data.ToArray ();
			}
		}

		static byte[] OnePage (string text)
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawString (text, new PdfStandardFont (PdfStandardFontFace.Helvetica, 12), Black, 50, 50);
			return Save (document);
		}

		[Fact]
		public void NewPageWithTextFontsShapesAndImagesIsReadBack ()
		{
			var document = new PdfFixedDocument ();
			var graphics = document.Pages.Add ().Graphics;
			graphics.DrawString ("Standard font", new PdfStandardFont (PdfStandardFontFace.TimesRoman, 14), Black, 50, 50);
			graphics.DrawString ("Grüße TrueType ĀČ", new PdfUnicodeTrueTypeFont (TrueTypeFile, 14, true), Black, 50, 80);
			graphics.DrawLine (new PdfPen (new PdfRgbColor (255, 0, 0), 2), 50, 100, 300, 100);
			graphics.DrawRectangle (new PdfPen (new PdfRgbColor (0, 0, 255), 1), new PdfBrush (new PdfRgbColor (0, 255, 0)), 50, 120, 100, 50);
			graphics.DrawImage (new PdfPngImage (new MemoryStream (Picture (SKEncodedImageFormat.Png))), 50, 200, 80, 60);
			graphics.DrawImage (new PdfJpegImage (new MemoryStream (Picture (SKEncodedImageFormat.Jpeg))), 150, 200, 80, 60);
			var pdf = Save (document);

			var text = Text (pdf);
			Assert.Contains ("Standard font", text);
			Assert.Contains ("Grüße TrueType ĀČ", text);
			var fonts = Info (pdf, "pdffonts");
			Assert.Contains ("Times-Roman", fonts);
			Assert.Contains ("DejaVuSans", fonts);
			var images = Info (pdf, "pdfimages", "-list");
			Assert.Contains (" jpeg ", images);
			Assert.Equal (2, images.Split ('\n', StringSplitOptions.RemoveEmptyEntries).Length - 2);
		}

		[Fact]
		public void PagesSavedOneByOneMakeTheFile ()
		{
			// As the program writes its reports: the first page is added before BeginSave.
			var document = new PdfFixedDocument ();
			var page = document.Pages.Add ();
			var stream = new MemoryStream ();
			document.BeginSave (stream);
			for (int i = 1; i <= 3; i++) {
				page = page ?? document.Pages.Add ();
				page.Graphics.DrawRectangle (new PdfBrush (new PdfRgbColor (200, 200, 255)), 0, 0, page.Width, 75);
				page.Graphics.DrawString ("Report page " + i, new PdfStandardFont (PdfStandardFontFace.Helvetica, 12), Black, 50, 100);
				page.Graphics.CompressAndClose ();
				page.Save ();
				page = null;
			}
			document.EndSave ();

			Assert.Contains ("Pages:           3", Info (stream.ToArray (), "pdfinfo"));
			var text = Text (stream.ToArray ());
			Assert.Contains ("Report page 1", text);
			Assert.Contains ("Report page 3", text);
		}

		[Fact]
		public void FormattedTextWrapsAndItsLinkIsWritten ()
		{
			var font = new PdfUnicodeTrueTypeFont (TrueTypeFile, 12, true);
			Assert.True (PdfTextEngine.MeasureString ("Hello world", font).Width > PdfTextEngine.MeasureString ("Hello", font).Width);
			var content = new PdfFormattedContent ();
			var paragraph = new PdfFormattedParagraph ();
			paragraph.Blocks.Add (new PdfFormattedTextBlock ("A sentence long enough to be wrapped over more than one line. See ", font) { TextColor = Black });
			paragraph.Blocks.Add (new PdfFormattedTextBlock ("the site", font) { TextColor = Black, Action = new PdfUriAction () { URI = "https://example.com/" } });
			content.Paragraphs.Add (paragraph);
			content.Wrap (200);
			Assert.True (content.ParagraphHeights[0] > 24);

			var document = new PdfFixedDocument ();
			// Drawn with no layout width: the content keeps the width it was wrapped to.
			document.Pages.Add ().Graphics.DrawFormattedContent (content, 50, 50);
			var pdf = Save (document);

			Assert.Contains ("A sentence long enough to be", Text (pdf));
			var reopened = new PdfFixedDocument (new MemoryStream (pdf));
			Assert.NotEmpty (reopened.Pages[0].Annotations);
		}

		[Fact]
		public void OpenedFileIsChangedAndSaved ()
		{
			var document = new PdfFixedDocument (new MemoryStream (OnePage ("First text")));
			Assert.Equal (1, document.Pages.Count);
			document.Pages[0].Graphics.DrawString ("Added text", new PdfStandardFont (PdfStandardFontFace.Courier, 12), Black, 50, 300);
			document.Pages.Add ().Graphics.DrawString ("Second page", new PdfStandardFont (PdfStandardFontFace.Courier, 12), Black, 50, 50);
			var pdf = Save (document);

			Assert.Contains ("Pages:           2", Info (pdf, "pdfinfo"));
			var text = Text (pdf);
			Assert.Contains ("First text", text);
			Assert.Contains ("Added text", text);
			Assert.Contains ("Second page", text);
		}

		[Fact]
		public void PasswordProtectedFileOpensWithItsPasswordOnly ()
		{
			foreach (PdfStandardSecurityHandler handler in new PdfStandardSecurityHandler[] { new PdfRc4SecurityHandler (), new PdfAesSecurityHandler (), new PdfAesSecurityHandler { KeySize = 256 } }) {
				handler.UserPassword = "user";
				handler.OwnerPassword = "owner";
				var stream = new MemoryStream ();
				new PdfFixedDocument (new MemoryStream (OnePage ("Secret text"))).Save (stream, handler, false);
				var encrypted = stream.ToArray ();
				Assert.Contains (handler is PdfRc4SecurityHandler ? "algorithm:RC4" : handler.KeySize == 256 ? "algorithm:AES-256" : "algorithm:AES)", Poppler ("pdfinfo", "-upw", "user", File (encrypted)));
				Assert.Contains ("Secret text", Text (encrypted, "user"));

				Assert.Throws<PdfInvalidPasswordException> (() => new PdfFixedDocument (new MemoryStream (encrypted), "wrong"));
				var opened = new PdfFixedDocument (new MemoryStream (encrypted), "user");
				opened.Pages[0].Graphics.DrawString ("Changed", new PdfStandardFont (PdfStandardFontFace.Helvetica, 12), Black, 50, 300);
				var text = Text (Save (opened));
				Assert.Contains ("Secret text", text);
				Assert.Contains ("Changed", text);
			}
		}

		[Fact]
		public void SvgDrawingIsDrawnOnAPage ()
		{
			var svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"100\"><rect x=\"10\" y=\"10\" width=\"80\" height=\"50\" fill=\"#ff0000\"/>"
				+ "<circle cx=\"150\" cy=\"50\" r=\"30\" fill=\"blue\"/><text x=\"10\" y=\"90\" font-size=\"14\">Drawing text</text></svg>";
			var drawing = new PdfSvgDrawing (new MemoryStream (Encoding.UTF8.GetBytes (svg)));
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawFormXObject (drawing, 50, 50, 200, 100);

			Assert.Contains ("Drawing text", Text (Save (document)));
		}

		[Fact]
		public void AppendedFileAddsItsPages ()
		{
			var document = new PdfFixedDocument (new MemoryStream (OnePage ("First file")));
			document.AppendFile (new MemoryStream (OnePage ("Second file")));
			var pdf = Save (document);

			Assert.Contains ("Pages:           2", Info (pdf, "pdfinfo"));
			var text = Text (pdf);
			Assert.True (text.IndexOf ("First file") < text.IndexOf ("Second file"), text);
		}
			[Fact]
		public void SignedAndCertifiedFilesHoldAValidSignature ()
		{
			// A certificate the test makes: self-signed, with its private key.
			using (var rsa = RSA.Create (2048)) {
				var request = new CertificateRequest ("CN=Test Signer", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var certificate = request.CreateSelfSigned (DateTimeOffset.Now.AddDays (-1), DateTimeOffset.Now.AddDays (1));
				foreach (bool certify in new[] { false, true }) {
					var document = new PdfFixedDocument ();
					var page = document.Pages.Add ();
					page.Graphics.DrawString ("Signed text", new PdfStandardFont (PdfStandardFontFace.Helvetica, 12), Black, 50, 50);
					var field = new PdfSignatureField ("signature");
					field.Widgets[0].VisualRectangle = new PdfVisualRectangle (50, 100, 200, 50);
					page.Fields.Add (field);
					field.Signature = new PdfCmsDigitalSignature (certificate) { Reason = "Test" };
					if (certify)
						document.CertifyDocument (field, PdfDigitalSignatureAllowedChanges.NoChanges);
					var pdf = Save (document);

					var report = Poppler ("pdfsig", File (pdf));
					Assert.Contains ("CN=Test Signer", report);
					Assert.Contains ("Signature is Valid", report);
					Assert.Equal (certify, Encoding.ASCII.GetString (pdf).Contains ("/DocMDP"));
				}
			}
		}
			[Fact]
		public void DocumentInformationAndXmpMetadataAreWritten ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ();
			document.DocumentInformation = new PdfDocumentInformation { Title = "Backup report", Author = "LogMate" };
			document.XmpMetadata = new PdfXmpMetadata ();
			var pdf = Save (document);

			var info = Info (pdf, "pdfinfo");
			Assert.Contains ("Backup report", info);
			Assert.Contains ("LogMate", info);
			Assert.Contains ("<rdf:li xml:lang=\"x-default\">Backup report</rdf:li>", Info (pdf, "pdfinfo", "-meta"));
		}
			[Fact]
		public void FileLoadedWithFeaturesIsSavedAsAnIncrementalUpdate ()
		{
			var original = OnePage ("First text");
			var document = new PdfFixedDocument (new MemoryStream (original), new PdfDocumentFeatures { EnablePageGraphics = true });
			document.Pages[0].Graphics.DrawString ("Added text", new PdfStandardFont (PdfStandardFontFace.Courier, 12), Black, 50, 300);
			var pdf = Save (document);

			// The loaded file stands unchanged at the start; the update follows it.
			Assert.Equal (original, pdf[..original.Length]);
			var text = Text (pdf);
			Assert.Contains ("First text", text);
			Assert.Contains ("Added text", text);
		}
			[Fact]
		public void LayerThatIsOffIsNotShown ()
		{
			var document = new PdfFixedDocument ();
			document.OptionalContentProperties = new PdfOptionalContentProperties ();
			var graphics = (PdfPageGraphics)document.Pages.Add ().Graphics;
			var font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 12);
			graphics.BeginOptionalContentGroup (new PdfOptionalContentGroup { Name = "Shown" });
			graphics.DrawString ("Shown layer", font, Black, 50, 50);
			graphics.EndOptionalContentGroup ();
			graphics.BeginOptionalContentGroup (new PdfOptionalContentGroup { Name = "Hidden", DefaultState = PdfOptionalContentGroupDefaultState.Off });
			graphics.DrawString ("Hidden layer", font, Black, 50, 100);
			graphics.EndOptionalContentGroup ();

			var text = Text (Save (document));
			Assert.Contains ("Shown layer", text);
			Assert.DoesNotContain ("Hidden layer", text);
		}
	}
}
