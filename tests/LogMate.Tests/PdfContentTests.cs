using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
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

		static byte[] RedPicture (SKEncodedImageFormat format = SKEncodedImageFormat.Png)
		{
			using (var bitmap = new SKBitmap (8, 6)) {
				using (var canvas = new SKCanvas (bitmap))
					canvas.Clear (SKColors.Red);
				using (var data = bitmap.Encode (format, 100))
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
		public void ImagesAreExtractedWithTheirPixels ()
		{
			var document = new PdfFixedDocument ();
			var graphics = document.Pages.Add ().Graphics;
			graphics.DrawImage (new PdfPngImage (new MemoryStream (RedPicture ())), 50, 50, 80, 60);
			graphics.DrawImage (new PdfJpegImage (new MemoryStream (RedPicture (SKEncodedImageFormat.Jpeg))), 50, 200, 80, 60);
			var images = new PdfContentExtractor (Reopened (document).Pages[0]).ExtractImages (true);

			Assert.Equal (2, images.Count);
			var raw = new MemoryStream ();
			images[0].Save (raw, PdfVisualImageSaveFormat.Raw);
			Assert.Equal (8 * 6 * 3, raw.Length);
			Assert.Equal (new byte[] { 255, 0, 0 }, raw.ToArray ().Take (3).ToArray ());
			// The JPEG one goes through the library's DCT decoder, then out as PNG.
			Assert.Equal (8, images[1].Width);
			var png = new MemoryStream ();
			images[1].Save (png, PdfVisualImageSaveFormat.Png);
			using (var bitmap = SKBitmap.Decode (png.ToArray ())) {
				Assert.Equal (6, bitmap.Height);
				var pixel = bitmap.GetPixel (4, 3);
				Assert.True (pixel.Red > 240 && pixel.Green < 15 && pixel.Blue < 15, pixel.ToString ());
			}
		}

		// An 8×8 lossless JPEG 2000 codestream: left half (10,20,230), right half (200,10,10).
		const string Jpx8x8 = "/0//UQAvAAAAAAAIAAAACAAAAAAAAAAAAAAACAAAAAgAAAAAAAAAAAADBwEBBwEBBwEB/1IADAAAAAEBAQQEAAH/XAAHQEBISFD/ZAAlAAFDcmVhdGVkIGJ5IE9wZW5KUEVHIHZlcnNpb24gMi41LjD/kAAKAAAAAABcAAH/k8+0PBxHCbYKYLEG7RH0gl4zPd+AaBP/SOBky6929yfQFU3fgHgc8txe9G+SVz4E72gIfR/AfCGAF9e3x9oMABfXy1Q0f8faCgAXK86yB//Z";

		// A one-page file that draws one image XObject: its dictionary entries and its encoded data.
		static byte[] ImagePdf (string image, byte[] data)
		{
			var pdf = new MemoryStream ();
			var offsets = new long[6];
			void Put (string s) => pdf.Write (System.Text.Encoding.ASCII.GetBytes (s));
			string content = "q 80 0 0 80 50 50 cm /Im1 Do Q";
			Put ("%PDF-1.5\n");
			offsets[1] = pdf.Position; Put ("1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
			offsets[2] = pdf.Position; Put ("2 0 obj\n<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
			offsets[3] = pdf.Position; Put ("3 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << /XObject << /Im1 4 0 R >> >> /Contents 5 0 R >>\nendobj\n");
			offsets[4] = pdf.Position; Put ("4 0 obj\n<< /Type /XObject /Subtype /Image " + image + " /Length " + data.Length + " >>\nstream\n");
			pdf.Write (data); Put ("\nendstream\nendobj\n");
			offsets[5] = pdf.Position; Put ("5 0 obj\n<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream\nendobj\n");
			long xref = pdf.Position;
			Put ("xref\n0 6\n0000000000 65535 f \n" + string.Concat (offsets.Skip (1).Select (o => o.ToString ("D10") + " 00000 n \n")));
			Put ("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			return pdf.ToArray ();
		}

		[Fact]
		public void Jpeg2000ImageIsExtractedWithItsPixels ()
		{
			var document = new PdfFixedDocument (new MemoryStream (ImagePdf ("/Width 8 /Height 8 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /JPXDecode", Convert.FromBase64String (Jpx8x8))));
			var images = new PdfContentExtractor (document.Pages[0]).ExtractImages (true);
			Assert.Equal (1, images.Count);
			Assert.Equal (8, images[0].Width);
			var raw = new MemoryStream ();
			images[0].Save (raw, PdfVisualImageSaveFormat.Raw);
			byte[] pixels = raw.ToArray ();
			Assert.Equal (8 * 8 * 3, pixels.Length);
			Assert.Equal (new byte[] { 10, 20, 230 }, pixels.Take (3).ToArray ());
			Assert.Equal (new byte[] { 200, 10, 10 }, pixels.Skip (4 * 3).Take (3).ToArray ());
		}

		// 8×8 bilevel images: rows 0-3 white 2, black 4, white 2; rows 4-7 white. Raw output is 1 bit a pixel, 0 = black.
		static byte[] BilevelPixels (string filter, string data)
		{
			var document = new PdfFixedDocument (new MemoryStream (ImagePdf ("/Width 8 /Height 8 /ColorSpace /DeviceGray /BitsPerComponent 1 " + filter, Convert.FromBase64String (data))));
			var images = new PdfContentExtractor (document.Pages[0]).ExtractImages (true);
			var raw = new MemoryStream ();
			images[0].Save (raw, PdfVisualImageSaveFormat.Raw);
			return raw.ToArray ();
		}

		[Fact]
		public void Jbig2ImageIsExtractedWithItsPixels ()
		{
			const string Jbig2 = "AAAAADAAAQAAABMAAAAIAAAACAAAAAAAAAAAAAAAAAAAASYAAQAAABoAAAAIAAAACAAAAAAAAAAAAAEu//H/wAQAQAAAAAIxAAEAAAAA";
			Assert.Equal (new byte[] { 0xC3, 0xC3, 0xC3, 0xC3, 0xFF, 0xFF, 0xFF, 0xFF }, BilevelPixels ("/Filter /JBIG2Decode", Jbig2));
		}

		[Fact]
		public void CcittFaxImagesAreExtractedInBothGroupsAndPolarities ()
		{
			Assert.Equal (new byte[] { 0xC3, 0xC3, 0xC3, 0xC3, 0xFF, 0xFF, 0xFF, 0xFF }, BilevelPixels ("/Filter /CCITTFaxDecode /DecodeParms << /K -1 /Columns 8 /Rows 8 >>", "Lv/x/8AEAEA="));
			Assert.Equal (new byte[] { 0x3C, 0x3C, 0x3C, 0x3C, 0x00, 0x00, 0x00, 0x00 }, BilevelPixels ("/Filter /CCITTFaxDecode /DecodeParms << /K -1 /Columns 8 /Rows 8 /BlackIs1 true >>", "Lv/x/8AEAEA="));
			Assert.Equal (new byte[] { 0xC3, 0xC3, 0xC3, 0xC3, 0xFF, 0xFF, 0xFF, 0xFF }, BilevelPixels ("/Filter /CCITTFaxDecode /DecodeParms << /K 0 /Columns 8 /Rows 8 /EncodedByteAlign true >>", "duB24HbgduCYmJiY"));
		}

		[Fact]
		public void OneBitImageIsSavedAsCcittTiff ()
		{
			byte[] rows = { 0x81, 0x42, 0x24, 0x18, 0xF0, 0x0F, 0xAA, 0x00 };
			var document = new PdfFixedDocument (new MemoryStream (ImagePdf ("/Width 8 /Height 8 /ColorSpace /DeviceGray /BitsPerComponent 1", rows)));
			var image = new PdfContentExtractor (document.Pages[0]).ExtractImages (true)[0];
			foreach (var format in new[] { PdfVisualImageSaveFormat.Tiff, PdfVisualImageSaveFormat.TiffZipCompressed, PdfVisualImageSaveFormat.TiffLzwCompressed }) {
				var data = new MemoryStream ();
				image.Save (data, format);
				data.Position = 0;
				using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen ("", "r", data, new BitMiracle.LibTiff.Classic.TiffStream ())) {
					Assert.Equal (BitMiracle.LibTiff.Classic.Compression.CCITTFAX4, tiff.GetField (BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION)[0].Value);
					var back = new byte[8];
					for (int y = 0; y < 8; y++) {
						var row = new byte[1];
						tiff.ReadScanline (row, y);
						back[y] = row[0];
					}
					Assert.Equal (rows, back);
				}
			}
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
		/// <summary>The value of one tag of a little-endian TIFF's first directory.</summary>
		static int TiffTag (byte[] tiff, int tag)
		{
			int ifd = BitConverter.ToInt32 (tiff, 4);
			for (int i = 0; i < BitConverter.ToInt16 (tiff, ifd); i++) {
				int entry = ifd + 2 + 12 * i;
				if (BitConverter.ToUInt16 (tiff, entry) == tag)
					return BitConverter.ToUInt16 (tiff, entry + 2) == 3 ? BitConverter.ToUInt16 (tiff, entry + 8) : BitConverter.ToInt32 (tiff, entry + 8);
			}
			return -1;
		}

		/// <summary>TIFF LZW (codes most significant bit first, early change); fails on a strip without the end code.</summary>
		static byte[] Lzw (byte[] data)
		{
			var table = new System.Collections.Generic.List<byte[]> ();
			var output = new System.Collections.Generic.List<byte> ();
			int width = 9, bits = 0, buffer = 0, position = 0;
			byte[] previous = null;
			while (true) {
				while (bits < width) {
					Assert.True (position < data.Length, "no end code");
					buffer = (buffer << 8) | data[position++];
					bits += 8;
				}
				int code = (buffer >> (bits - width)) & ((1 << width) - 1);
				bits -= width;
				if (code == 257)
					return output.ToArray ();
				if (code == 256) {
					table.Clear ();
					for (int i = 0; i < 258; i++)
						table.Add (new[] { (byte)i });
					width = 9;
					previous = null;
					continue;
				}
				byte[] entry = code < table.Count ? table[code] : previous.Concat (new[] { previous[0] }).ToArray ();
				if (previous != null)
					table.Add (previous.Concat (new[] { entry[0] }).ToArray ());
				output.AddRange (entry);
				previous = entry;
				width = table.Count + 1 >= 4096 ? 12 : table.Count + 1 >= 2048 ? 12 : table.Count + 1 >= 1024 ? 11 : table.Count + 1 >= 512 ? 10 : 9;
			}
		}

		[Fact]
		public void ImageIsSavedAsTiffWithTheChosenCompression ()
		{
			var document = new PdfFixedDocument ();
			document.Pages.Add ().Graphics.DrawImage (new PdfPngImage (new MemoryStream (RedPicture ())), 50, 50, 80, 60);
			var image = new PdfContentExtractor (Reopened (document).Pages[0]).ExtractImages (true)[0];
			byte[] Save (PdfVisualImageSaveFormat format)
			{
				var stream = new MemoryStream ();
				image.Save (stream, format);
				return stream.ToArray ();
			}

			byte[] plain = Save (PdfVisualImageSaveFormat.Tiff);
			Assert.Equal (1, TiffTag (plain, 259));
			Assert.Equal (8 * 6 * 3, TiffTag (plain, 279));
			Assert.Equal (new byte[] { 255, 0, 0 }, plain.Skip (TiffTag (plain, 273)).Take (3).ToArray ());

			byte[] zip = Save (PdfVisualImageSaveFormat.TiffZipCompressed);
			Assert.Equal (32946, TiffTag (zip, 259));
			var pixels = new MemoryStream ();
			using (var inflate = new System.IO.Compression.ZLibStream (new MemoryStream (zip, TiffTag (zip, 273), TiffTag (zip, 279)), System.IO.Compression.CompressionMode.Decompress))
				inflate.CopyTo (pixels);
			Assert.Equal (plain.Skip (TiffTag (plain, 273)).Take (8 * 6 * 3).ToArray (), pixels.ToArray ());

			byte[] lzw = Save (PdfVisualImageSaveFormat.TiffLzwCompressed);
			Assert.Equal (5, TiffTag (lzw, 259));
			Assert.Equal (pixels.ToArray (), Lzw (lzw.Skip (TiffTag (lzw, 273)).Take (TiffTag (lzw, 279)).ToArray ()));
		}
		[Fact]
		public void OptionalContentGroupIsExtractedAlone ()
		{
			var document = new PdfFixedDocument ();
			document.OptionalContentProperties = new PdfOptionalContentProperties ();
			var graphics = (PdfPageGraphics)document.Pages.Add ().Graphics;
			var font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 12);
			graphics.DrawString ("Always there", font, Black, 50, 50);
			graphics.BeginOptionalContentGroup (new PdfOptionalContentGroup { Name = "Notes" });
			graphics.DrawString ("Layer text", font, Black, 50, 100);
			graphics.EndOptionalContentGroup ();
			var extractor = new PdfContentExtractor (Reopened (document).Pages[0]);

			Assert.Null (extractor.ExtractOptionalContentGroup ("Missing"));
			var layer = extractor.ExtractOptionalContentGroup ("Notes");
			var copy = new PdfFixedDocument ();
			copy.Pages.Add ().Graphics.DrawFormXObject (layer, 0, 0, layer.Width, layer.Height);
			string text = Poppler ("pdftotext", File (copy), "-");
			Assert.Contains ("Layer text", text);
			Assert.DoesNotContain ("Always there", text);
		}
	}
}
