// Stand-in for CoreGraphics.CGImage and CGDataProvider: plain holders of image data (no decoder or renderer):
// an image knows its pixel size and the encoded bytes it came from.
using System;
using System.IO;
using Foundation;
using ObjCRuntime;

namespace CoreGraphics
{
	public partial class CGImage : INativeObject, IDisposable
	{
		internal CGImage (nint width, nint height, byte [] encoded) { Width = width; Height = height; Data = encoded; }

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public nint Width { get; }
		public nint Height { get; }
		public nint BitsPerComponent => 8;
		internal byte [] Data { get; }
		public CGColorSpace ColorSpace => CGColorSpace.CreateDeviceRGB ();

		public void Dispose () { }
	}

	public partial class CGDataProvider : INativeObject, IDisposable
	{
		readonly byte [] bytes;

		public CGDataProvider (byte [] buffer) { bytes = buffer ?? throw new ArgumentNullException (nameof (buffer)); }
		public CGDataProvider (byte [] buffer, int offset, int count) { bytes = new byte [count]; Array.Copy (buffer, offset, bytes, 0, count); }
		public CGDataProvider (NSData data) : this (data.ToArray ()) { }
		public CGDataProvider (string file) : this (File.ReadAllBytes (file)) { }
		public CGDataProvider (NSUrl url) : this (url.Path) { }

		public static CGDataProvider FromFile (string file) => File.Exists (file) ? new CGDataProvider (file) : null;

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		internal byte [] Bytes => bytes;
		public void Dispose () { }
	}
}
