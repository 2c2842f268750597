// Stand-in for AppKit.NSImage: a plain holder of image data (no renderer). An image read from a file or
// stream keeps its bytes and the pixel size that its PNG, JPEG, GIF, BMP or TIFF header gives.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSImage", true)]
	public partial class NSImage : NSObject
	{
		static readonly Dictionary<string, NSImage> named = new Dictionary<string, NSImage> ();
		byte [] data;
		CGSize size;

		public NSImage () { }
		public NSImage (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSImage (NSObjectFlag t) : base (t) { }
		protected internal NSImage (IntPtr handle) : base (handle) { }
		public NSImage (CGSize aSize) { size = aSize; }
		public NSImage (string fileName) : this (fileName, false) { }
		public NSImage (string fileName, bool lazy)
		{
			if (fileName != null && File.Exists (fileName))
				Load (File.ReadAllBytes (fileName));
			Name = fileName == null ? null : Path.GetFileNameWithoutExtension (fileName);
		}
		public NSImage (NSData data) { Load (data?.ToArray ()); }
		public NSImage (NSUrl url) : this (url?.Path) { }
		public NSImage (CGImage cgImage, CGSize size)
		{
			CGImage = cgImage;
			this.size = size.IsEmpty && cgImage != null ? new CGSize (cgImage.Width, cgImage.Height) : size;
		}

		void Load (byte [] bytes)
		{
			data = bytes;
			if (bytes != null && ImageIO.CGImageSource.ReadSize (bytes, out var w, out var h)) {
				size = new CGSize (w, h);
				CGImage = new CGImage (w, h, bytes);
			}
		}

		public static NSImage FromStream (Stream stream)
		{
			if (stream == null)
				return null;
			using (var ms = new MemoryStream ()) {
				stream.CopyTo (ms);
				var image = new NSImage ();
				image.Load (ms.ToArray ());
				return image.CGImage == null ? null : image;
			}
		}

		public static NSImage FromFile (string path) => path != null && File.Exists (path) ? new NSImage (path) : null;

		public static NSImage ImageNamed (string name)
		{
			if (name == null)
				return null;
			lock (named)
				if (named.TryGetValue (name, out var image))
					return image;
			var found = NSBundle.MainBundle.ImageForResource (name);
			if (found == null && name.StartsWith ("NS", StringComparison.Ordinal)) {
				// One of AppKit's own images (NSActionTemplate, NSStopProgressTemplate, ...): a holder of its name and size, no pixels.
				found = new NSImage (new CGSize (16, 16)) { Template = name.EndsWith ("Template", StringComparison.Ordinal) };
				found.SetName (name);
			}
			return found;
		}

		public virtual string Name { get; private set; }

		public virtual bool SetName (string aName)
		{
			lock (named) {
				if (Name != null)
					named.Remove (Name);
				Name = aName;
				if (aName != null)
					named [aName] = this;
			}
			return true;
		}

		public virtual CGSize Size { get => size; set => size = value; }
		public virtual bool Template { get; set; }
		public virtual bool IsValid => CGImage != null || !size.IsEmpty;
		public CGImage CGImage { get; private set; }

		public virtual NSObject Copy () => new NSImage { data = data, size = size, CGImage = CGImage, Template = Template, Name = Name };

		public virtual void AddRepresentation (NSImageRep imageRep)
		{
			if (imageRep == null)
				return;
			if (size.IsEmpty)
				size = imageRep.Size;
			CGImage = CGImage ?? imageRep.CGImage;
		}

		public virtual void LockFocus () { }
		public virtual void UnlockFocus () { }
		public virtual void Draw (CGRect rect) { }
		public virtual void Draw (CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }

		public override string Description => $"NSImage {Name} {size.Width}x{size.Height}";
	}
}
