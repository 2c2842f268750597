// Stand-in for System.Drawing's imaging classes (System.Drawing.Common runs only on Windows): Image,
// Bitmap and Graphics with the members the program calls, drawing with SkiaSharp.
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using SkiaSharp;

namespace System.Drawing
{
	public enum RotateFlipType
	{
		RotateNoneFlipNone = 0,
		Rotate90FlipNone = 1,
		Rotate180FlipNone = 2,
		Rotate270FlipNone = 3,
	}

	public abstract class Image : IDisposable
	{
		internal SKBitmap bitmap;

		internal Image (SKBitmap bitmap, ImageFormat format)
		{
			this.bitmap = bitmap;
			RawFormat = format;
		}

		public int Width => bitmap.Width;
		public int Height => bitmap.Height;
		public Size Size => new Size (Width, Height);
		public ImageFormat RawFormat { get; }

		public static Image FromStream (Stream stream)
		{
			using (var data = new MemoryStream ()) {
				stream.CopyTo (data);
				data.Position = 0;
				using (var codec = SKCodec.Create (data)) {
					if (codec == null)
						throw new ArgumentException ("Parameter is not valid.");
					var format = ImageFormat.From (codec.EncodedFormat);
					var decoded = SKBitmap.Decode (codec);
					return new Bitmap (decoded, format);
				}
			}
		}

		public static Image FromFile (string filename)
		{
			using (var stream = File.OpenRead (filename))
				return FromStream (stream);
		}

		public void RotateFlip (RotateFlipType type)
		{
			int quarter = (int) type;
			if (quarter == 0)
				return;
			bool swap = quarter % 2 == 1;
			var rotated = new SKBitmap (swap ? Height : Width, swap ? Width : Height);
			using (var canvas = new SKCanvas (rotated)) {
				canvas.Translate (rotated.Width / 2f, rotated.Height / 2f);
				canvas.RotateDegrees (90 * quarter);
				canvas.DrawBitmap (bitmap, -Width / 2f, -Height / 2f);
			}
			bitmap.Dispose ();
			bitmap = rotated;
		}

		public void Save (string filename, ImageFormat format)
		{
			using (var stream = File.Create (filename))
				Save (stream, format);
		}

		public void Save (string filename) => Save (filename, RawFormat);

		public void Save (Stream stream, ImageFormat format)
		{
			using (var image = SKImage.FromBitmap (bitmap))
			using (var data = image.Encode (format.Encoded, 90))
				data.SaveTo (stream);
		}

		public void Dispose ()
		{
			bitmap?.Dispose ();
			bitmap = null;
		}
	}

	public sealed class Bitmap : Image
	{
		internal Bitmap (SKBitmap bitmap, ImageFormat format) : base (bitmap, format) { }

		public Bitmap (int width, int height) : base (new SKBitmap (width, height), ImageFormat.MemoryBmp)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException ("Parameter is not valid.");
			bitmap.Erase (SKColors.Transparent);
		}

		public Bitmap (Image original, Size newSize) : this (newSize.Width, newSize.Height)
		{
			using (var g = Graphics.FromImage (this))
				g.DrawImage (original, new Rectangle (0, 0, newSize.Width, newSize.Height));
		}

		public Bitmap (Stream stream) : this ((Bitmap) FromStream (stream)) { }

		Bitmap (Bitmap decoded) : base (decoded.bitmap, decoded.RawFormat) { }
	}

	public sealed class Graphics : IDisposable
	{
		readonly SKCanvas canvas;

		Graphics (Image image) { canvas = new SKCanvas (image.bitmap); }

		public static Graphics FromImage (Image image) => new Graphics (image);

		public CompositingQuality CompositingQuality { get; set; }
		public SmoothingMode SmoothingMode { get; set; }
		public InterpolationMode InterpolationMode { get; set; }
		public PixelOffsetMode PixelOffsetMode { get; set; }

		public void DrawImage (Image image, Rectangle rect)
		{
			using (var paint = new SKPaint { IsAntialias = SmoothingMode != SmoothingMode.None })
			using (var source = SKImage.FromBitmap (image.bitmap))
				canvas.DrawImage (source, new SKRect (rect.Left, rect.Top, rect.Right, rect.Bottom), new SKSamplingOptions (SKCubicResampler.Mitchell), paint);
		}

		public void DrawImageUnscaled (Image image, Point point) => canvas.DrawBitmap (image.bitmap, point.X, point.Y);

		public void Dispose ()
		{
			canvas.Flush ();
			canvas.Dispose ();
		}
	}
}

namespace System.Drawing.Imaging
{
	public sealed class ImageFormat
	{
		internal readonly SKEncodedImageFormat Encoded;
		readonly string name;

		ImageFormat (string name, SKEncodedImageFormat encoded) { this.name = name; Encoded = encoded; }

		public static ImageFormat Png { get; } = new ImageFormat ("Png", SKEncodedImageFormat.Png);
		public static ImageFormat Jpeg { get; } = new ImageFormat ("Jpeg", SKEncodedImageFormat.Jpeg);
		public static ImageFormat Gif { get; } = new ImageFormat ("Gif", SKEncodedImageFormat.Gif);
		public static ImageFormat Bmp { get; } = new ImageFormat ("Bmp", SKEncodedImageFormat.Bmp);
		public static ImageFormat MemoryBmp { get; } = new ImageFormat ("MemoryBMP", SKEncodedImageFormat.Png);

		internal static ImageFormat From (SKEncodedImageFormat format)
		{
			switch (format) {
			case SKEncodedImageFormat.Jpeg: return Jpeg;
			case SKEncodedImageFormat.Gif: return Gif;
			case SKEncodedImageFormat.Bmp: return Bmp;
			}
			return Png;
		}

		public override string ToString () => name;
	}
}

namespace System.Drawing.Drawing2D
{
	public enum CompositingQuality { Invalid = -1, Default, HighSpeed, HighQuality, GammaCorrected, AssumeLinear }
	public enum SmoothingMode { Invalid = -1, Default, HighSpeed, HighQuality, None, AntiAlias }
	public enum InterpolationMode { Invalid = -1, Default, Low, High, Bilinear, Bicubic, NearestNeighbor, HighQualityBilinear, HighQualityBicubic }
	public enum PixelOffsetMode { Invalid = -1, Default, HighSpeed, HighQuality, None, Half }
}
