// Stand-in for ImageIO's CGImageSource, CGImageOptions, CGImageThumbnailOptions and CGImageProperties: reads
// the pixel size of a PNG, JPEG, GIF, BMP or TIFF from its header; images are plain holders of that size and
// the encoded bytes (there is no decoder here). A thumbnail is the image scaled to the asked maximum size.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace ImageIO
{
	public partial class CGImageSource : INativeObject, IDisposable
	{
		readonly byte [] bytes;
		readonly bool valid;
		readonly nint width, height;

		CGImageSource (byte [] bytes)
		{
			this.bytes = bytes;
			valid = ReadSize (bytes, out width, out height);
		}

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());

		public static CGImageSource FromData (NSData data) => data == null ? null : new CGImageSource (data.ToArray ());
		public static CGImageSource FromData (NSData data, CGImageOptions options) => FromData (data);
		public static CGImageSource FromDataProvider (CGDataProvider provider) => provider == null ? null : new CGImageSource (provider.Bytes);
		public static CGImageSource FromDataProvider (CGDataProvider provider, CGImageOptions options) => FromDataProvider (provider);
		public static CGImageSource FromUrl (NSUrl url) => url?.Path != null && System.IO.File.Exists (url.Path) ? new CGImageSource (System.IO.File.ReadAllBytes (url.Path)) : null;
		public static CGImageSource FromUrl (NSUrl url, CGImageOptions options) => FromUrl (url);

		public nint ImageCount => valid ? 1 : 0;

		public CGImage CreateImage (int index, CGImageOptions options) => valid && index == 0 ? new CGImage (width, height, bytes) : null;

		public CGImage CreateThumbnail (int index, CGImageThumbnailOptions options)
		{
			if (!valid || index != 0)
				return null;
			var max = options?.MaxPixelSize ?? 0;
			if (max <= 0 || Math.Max (width, height) <= max)
				return new CGImage (width, height, bytes);
			var scale = (double) max / Math.Max (width, height);
			return new CGImage ((nint) Math.Max (1, Math.Round (width * scale)), (nint) Math.Max (1, Math.Round (height * scale)), bytes);
		}

		public CoreGraphics.CGImageProperties GetProperties (int index, CGImageOptions options = null)
			=> valid && index == 0 ? new CoreGraphics.CGImageProperties { PixelWidth = (int) width, PixelHeight = (int) height } : null;

		public void Dispose () { }

		static string Format (byte [] b)
		{
			if (b == null || b.Length < 12)
				return null;
			if (b [0] == 0x89 && b [1] == 'P' && b [2] == 'N' && b [3] == 'G')
				return "png";
			if (b [0] == 0xFF && b [1] == 0xD8)
				return "jpeg";
			if (b [0] == 'G' && b [1] == 'I' && b [2] == 'F')
				return "gif";
			if (b [0] == 'B' && b [1] == 'M')
				return "bmp";
			if ((b [0] == 'I' && b [1] == 'I' && b [2] == 42) || (b [0] == 'M' && b [1] == 'M' && b [3] == 42))
				return "tiff";
			return null;
		}

		/// <summary>The pixel size from an image file's header (PNG, JPEG, GIF, BMP, TIFF).</summary>
		internal static bool ReadSize (byte [] b, out nint width, out nint height)
		{
			width = height = 0;
			switch (Format (b)) {
			case "png":
				if (b.Length < 24)
					return false;
				width = BE32 (b, 16);
				height = BE32 (b, 20);
				return true;
			case "gif":
				width = b [6] | b [7] << 8;
				height = b [8] | b [9] << 8;
				return true;
			case "bmp":
				if (b.Length < 26)
					return false;
				width = BitConverter.ToInt32 (b, 18);
				height = Math.Abs (BitConverter.ToInt32 (b, 22));
				return true;
			case "jpeg":
				for (int i = 2; i + 9 < b.Length;) {
					if (b [i] != 0xFF) {
						i++;
						continue;
					}
					var marker = b [i + 1];
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF) {
						i += marker == 0xFF ? 1 : 2;
						continue;
					}
					var length = b [i + 2] << 8 | b [i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						height = b [i + 5] << 8 | b [i + 6];
						width = b [i + 7] << 8 | b [i + 8];
						return true;
					}
					i += 2 + length;
				}
				return false;
			case "tiff":
				return ReadTiffSize (b, out width, out height);
			}
			return false;
		}

		static nint BE32 (byte [] b, int i) => (nint) ((uint) (b [i] << 24 | b [i + 1] << 16 | b [i + 2] << 8 | b [i + 3]));

		static bool ReadTiffSize (byte [] b, out nint width, out nint height)
		{
			width = height = 0;
			var le = b [0] == 'I';
			int U16 (int i) => le ? b [i] | b [i + 1] << 8 : b [i] << 8 | b [i + 1];
			int U32 (int i) => le ? b [i] | b [i + 1] << 8 | b [i + 2] << 16 | b [i + 3] << 24 : b [i] << 24 | b [i + 1] << 16 | b [i + 2] << 8 | b [i + 3];
			var ifd = U32 (4);
			if (ifd <= 0 || ifd + 2 > b.Length)
				return false;
			var count = U16 (ifd);
			for (int e = 0; e < count; e++) {
				var at = ifd + 2 + e * 12;
				if (at + 12 > b.Length)
					break;
				var tag = U16 (at);
				var type = U16 (at + 2);
				var value = type == 3 ? U16 (at + 8) : U32 (at + 8);
				if (tag == 256)
					width = value;
				else if (tag == 257)
					height = value;
			}
			return width > 0 && height > 0;
		}
	}

	public partial class CGImageOptions
	{
		public NSDictionary Dictionary => new NSDictionary ();
	}

	public partial class CGImageThumbnailOptions : CGImageOptions
	{
		public bool CreateThumbnailFromImageAlways { get; set; }
		public int? MaxPixelSize { get; set; }
		public bool CreateThumbnailWithTransform { get; set; }
	}
}
