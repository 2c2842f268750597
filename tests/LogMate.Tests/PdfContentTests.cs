using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;
using SkiaSharp;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 004_MivozaPdf's content jobs: text, words and images read back from pages the tests make,
	/// text search, the colour transforms and Bates numbering.
	/// </summary>
	public class PdfContentTests
	{
		static readonly PdfBrush Black = new PdfBrush (new PdfRgbColor (0, 0, 0));

		static string Poppler (string tool, params string[] args)
		{
			var info = new ProcessStartInfo (tool) { RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (var a in args)
				info.ArgumentList.Add (a);
			using (var p = Process.Start (info)) {
				string output = p.StandardOutput.ReadToEnd ();
				string error = p.StandardError.ReadToEnd ();
				p.WaitForExit ();
				Assert.True (p.ExitCode == 0, tool + " failed: " + error);
				return output;
			}
		}

		static string File (PdfFixedDocument document)
		{
			string path = Path.Combine (Path.GetTempPath (), "pdfcontent-" + Guid.NewGuid ().ToString ("N") + ".pdf");
			using (var stream = System.IO.File.Create (path))
				document.Save (stream);
			return path;
		}

		/// <summary>A saved and reopened one-page document with two lines of text.</summary>
		static PdfFixedDocument Reopened (PdfFixedDocument document)
		{
			var stream = new MemoryStream ();
			document.Save (stream);
			stream.Position = 0;
			return new PdfFixedDocument (stream);
		}

		static PdfFixedDocument TwoLines ()
		{
			var document = new PdfFixedDocument ();
			var graphics = document.Pages.Add ().Graphics;
			var font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 12);
			graphics.DrawString ("Hello backup world", font, Black, 50, 50);
			graphics.DrawString ("Second line here", font, Black, 50, 100);
			return document;
		}

		static byte[] RedPicture ()
		{
			using (var bitmap = new SKBitmap (8, 6)) {
				using (var canvas = new SKCanvas (bitmap))
					canvas.Clear (SKColors.Red);
				using (var data = bitmap.Encode (SKEncodedImageFormat.Png, 100))
					return data.ToArray ();
			}
		}

		[Fact]
		public void TextAndWordsAreExtractedFromAPage ()
		{
			var page = Reopened (TwoLines ()).Pages[0];
			var extractor = new PdfContentExtractor (page);

			string text = extractor.ExtractText ();
			Assert.Contains ("Hello backup world", text);
			Assert.Contains ("Second line here", text);
			// The lines come out in page order, each on its own line.
			Assert.True (text.IndexOf ("Hello") < text.IndexOf ("Second"));
			Assert.Contains ("\n", text.Trim ());

			var words = extractor.ExtractWords ();
			Assert.Equal (new[] { "Hello", "backup", "world", "Second", "line", "here" }, Enumerable.Range (0, words.Count).Select (i => words[i].Text).ToArray ());
		}

		[Fact]
		public void TextSearchFindsEachMatchAndNothingElse ()
		{
			var extractor = new PdfContentExtractor (Reopened (TwoLines ()).Pages[0]);
			var results = extractor.SearchText ("LINE");
			Assert.Equal (1, results.Count);
			Assert.Equal ("line", results[0].Text);
			Assert.Equal (0, extractor.SearchText ("missing").Count);
		}

		[Fact]
		public void ImageIsExtractedWithItsPixels ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawImage (new PdfPngImage (new MemoryStream (RedPicture ())), 50, 50, 80, 60);
			var images = new PdfContentExtractor (Reopened (document).Pages[0]).ExtractImages (true);

			Assert.Equal (1, images.Count);
			var image = images[0];
			Assert.Equal (8, image.Width);
			Assert.Equal (6, image.Height);
			var raw = new MemoryStream ();
			image.Save (raw, PdfVisualImageSaveFormat.Raw);
			byte[] pixels = raw.ToArray ();
			Assert.Equal (8 * 6 * 3, pixels.Length);
			Assert.Equal (new byte[] { 255, 0, 0 }, pixels.Take (3).ToArray ());
		}

		[Fact]
		public void PageConvertedToGrayRendersWithoutColour ()
		{
			var document = new PdfFixedDocument ();
			var graphics = document.Pages.Add ().Graphics;
			graphics.DrawRectangle (new PdfBrush (new PdfRgbColor (255, 0, 0)), 0, 0, 1000, 1000);
			document = Reopened (document);
			new PdfPageTransformer (document.Pages[0]).ApplyTransform (new PdfConvertToGrayTransform ());

			string file = File (document);
			string png = Path.ChangeExtension (file, null);
			Poppler ("pdftoppm", "-png", "-r", "10", "-singlefile", file, png);
			using (var bitmap = SKBitmap.Decode (png + ".png")) {
				var pixel = bitmap.GetPixel (bitmap.Width / 2, bitmap.Height / 2);
				Assert.Equal (pixel.Red, pixel.Green);
				Assert.Equal (pixel.Green, pixel.Blue);
				Assert.InRange (pixel.Red, 40, 70);
			}
		}

		[Fact]
		public void BatesNumbersAreStampedReadAndRemoved ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ();
			document.Pages.Add ();
			var provider = new PdfBatesNumberProvider { StartNumber = 7, NumberOfDigits = 4, Prefix = "LM-" };
			var appearance = new PdfBatesNumberAppearance { Font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 10), Brush = Black, Location = new PdfPoint (400, 750) };
			PdfBatesNumber.WriteBatesNumber (document, provider, appearance);

			string text = Poppler ("pdftotext", File (document), "-");
			Assert.Contains ("LM-0007", text);
			Assert.Contains ("LM-0008", text);

			document = Reopened (document);
			Assert.Equal ("LM-0008", PdfBatesNumber.ReadBatesNumber (document.Pages[1]));
			PdfBatesNumber.RemoveBatesNumber (document.Pages[1]);
			Assert.DoesNotContain ("LM-0008", Poppler ("pdftotext", File (document), "-"));
		}
		[Fact]
		public void VisualObjectsAndOperatorsAreExtracted ()
		{
			var document = new PdfFixedDocument ();
			var graphics = document.Pages.Add ().Graphics;
			graphics.DrawString ("Label", new PdfStandardFont (PdfStandardFontFace.Helvetica, 12), Black, 50, 50);
			graphics.DrawRectangle (new PdfBrush (new PdfRgbColor (0, 0, 255)), 50, 100, 40, 20);
			graphics.DrawImage (new PdfPngImage (new MemoryStream (RedPicture ())), 50, 200, 80, 60);
			var extractor = new PdfContentExtractor (Reopened (document).Pages[0]);

			var types = extractor.ExtractVisualObjects (false).Select (o => o.Type).ToList ();
			Assert.Contains (PdfVisualObjectType.Text, types);
			Assert.Contains (PdfVisualObjectType.Path, types);
			Assert.Contains (PdfVisualObjectType.Image, types);

			var operators = extractor.ExtractContentStreamOperators ();
			Assert.Contains (operators, o => o is PdfShowText2Operator);
			Assert.Contains (operators, o => o is PdfSetFillColorOperator fill && fill.ColorComponents.SequenceEqual (new double[] { 0, 0, 1 }));
		}

		[Fact]
		public void PageConvertedToCmykFillsWithCmyk ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawRectangle (new PdfBrush (new PdfRgbColor (255, 0, 0)), 0, 0, 1000, 1000);
			document = Reopened (document);
			new PdfPageTransformer (document.Pages[0]).ApplyTransform (new PdfConvertToCmykTransform ());
			document = Reopened (document);

			var operators = new PdfContentExtractor (document.Pages[0]).ExtractContentStreamOperators ();
			var fills = operators.OfType<PdfSetFillColorOperator> ().ToList ();
			Assert.NotEmpty (fills);
			Assert.All (fills, fill => Assert.Equal (4, fill.ColorComponents.Length));
			Assert.Contains (fills, fill => fill.ColorComponents.SequenceEqual (new double[] { 0, 1, 1, 0 }));

			string png = Path.Combine (Path.GetTempPath (), "pdfcontent-cmyk-" + Guid.NewGuid ().ToString ("N"));
			Poppler ("pdftoppm", "-png", "-r", "10", "-singlefile", File (document), png);
			using (var bitmap = SKBitmap.Decode (png + ".png")) {
				var pixel = bitmap.GetPixel (bitmap.Width / 2, bitmap.Height / 2);
				Assert.True (pixel.Red > 200 && pixel.Green < 100 && pixel.Blue < 100, pixel.ToString ());
			}
		}

		[Fact]
		public void ImagesConvertedToGrayKeepTheirSize ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawImage (new PdfPngImage (new MemoryStream (RedPicture ())), 50, 50, 80, 60);
			document = Reopened (document);
			new PdfPageTransformer (document.Pages[0]).ApplyTransform (new PdfConvertImagesToGrayTransform ());
			document = Reopened (document);

			var image = new PdfContentExtractor (document.Pages[0]).ExtractImages (true)[0];
			Assert.Equal (PdfColorSpaceType.Gray, image.ColorSpace.Type);
			Assert.Equal (8, image.Width);
			var raw = new MemoryStream ();
			image.Save (raw, PdfVisualImageSaveFormat.Raw);
			Assert.Equal (8 * 6, raw.Length);
			Assert.Equal (54, raw.ToArray ()[0]);
		}
	}
}
