// Stand-in for AppKit.NSColor and NSColorSpace: a color is its RGBA components (sRGB); the system colors
// have fixed values of the light appearance.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSColor", true)]
	public partial class NSColor : NSObject
	{
		readonly nfloat r, g, b, a;
		readonly string name;

		protected NSColor (NSObjectFlag t) : base (t) { }
		protected internal NSColor (IntPtr handle) : base (handle) { }
		NSColor (double r, double g, double b, double a, string name = null)
		{
			this.r = Clamp (r); this.g = Clamp (g); this.b = Clamp (b); this.a = Clamp (a);
			this.name = name;
		}

		static double Clamp (double v) => Math.Max (0, Math.Min (1, v));

		public static NSColor FromRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
		public static NSColor FromRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (red, green, blue, 1);
		public static NSColor FromRgba (byte red, byte green, byte blue, byte alpha) => new NSColor (red / 255.0, green / 255.0, blue / 255.0, alpha / 255.0);
		public static NSColor FromRgb (byte red, byte green, byte blue) => new NSColor (red / 255.0, green / 255.0, blue / 255.0, 1);
		public static NSColor FromRgba (int red, int green, int blue, int alpha) => FromRgba ((byte) red, (byte) green, (byte) blue, (byte) alpha);
		public static NSColor FromRgb (int red, int green, int blue) => FromRgb ((byte) red, (byte) green, (byte) blue);
		public static NSColor FromSrgb (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
		public static NSColor FromCalibratedRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);

		static NSColor Named (string name, double r, double g, double b, double a = 1) => new NSColor (r, g, b, a, name);

		public static NSColor Black => Named ("black", 0, 0, 0);
		public static NSColor White => Named ("white", 1, 1, 1);
		public static NSColor Gray => Named ("gray", 0.5, 0.5, 0.5);
		public static NSColor Red => Named ("red", 1, 0, 0);
		public static NSColor Green => Named ("green", 0, 1, 0);
		public static NSColor Blue => Named ("blue", 0, 0, 1);
		public static NSColor Yellow => Named ("yellow", 1, 1, 0);
		public static NSColor Clear => Named ("clear", 0, 0, 0, 0);
		public static NSColor ControlText => Named ("controlTextColor", 0, 0, 0, 0.85);
		public static NSColor DisabledControlText => Named ("disabledControlTextColor", 0, 0, 0, 0.25);
		public static NSColor LabelColor => Named ("labelColor", 0, 0, 0, 0.85);
		public static NSColor TextColor => Named ("textColor", 0, 0, 0);
		public static NSColor WindowBackground => Named ("windowBackgroundColor", 0.93, 0.93, 0.93);
		public static NSColor Control => Named ("controlColor", 1, 1, 1);
		public static NSColor ControlDarkShadow => Named ("controlDarkShadowColor", 0, 0, 0);
		public static NSColor Grid => Named ("gridColor", 0.9, 0.9, 0.9);
		public static NSColor Highlight => Named ("highlightColor", 1, 1, 1);
		public static NSColor Shadow => Named ("shadowColor", 0, 0, 0);

		public virtual nfloat RedComponent => r;
		public virtual nfloat GreenComponent => g;
		public virtual nfloat BlueComponent => b;
		public virtual nfloat AlphaComponent => a;
		public virtual string ColorSpaceName => name != null && name.EndsWith ("Color") ? "NSNamedColorSpace" : "NSCalibratedRGBColorSpace";
		public virtual NSColorSpace ColorSpace => NSColorSpace.SRGBColorSpace;

		public virtual void GetComponents (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = r; green = g; blue = b; alpha = a;
		}

		public virtual void GetComponents (out nfloat [] components) => components = new [] { r, g, b, a };

		public virtual NSColor UsingColorSpace (NSColorSpace space) => this;
		public virtual NSColor UsingColorSpace (string colorSpaceName) => new NSColor (r, g, b, a);

		public virtual CGColor CGColor => new CGColor (r, g, b, a);

		/// <summary>Makes this the current fill and stroke color (there is no drawing here).</summary>
		public virtual void Set () => Current = this;
		internal static NSColor Current { get; private set; }

		public override bool IsEqual (NSObject anObject) => anObject is NSColor c && c.r == r && c.g == g && c.b == b && c.a == a;
		public override int GetHashCode () => HashCode.Combine (r, g, b, a);
		public override string Description => name ?? $"sRGB {r:0.###} {g:0.###} {b:0.###} {a:0.###}";
	}

	[Register ("NSColorSpace", true)]
	public partial class NSColorSpace : NSObject
	{
		protected internal NSColorSpace (IntPtr handle) : base (handle) { }
		NSColorSpace (string name) { LocalizedName = name; }

		public static NSColorSpace SRGBColorSpace { get; } = new NSColorSpace ("sRGB IEC61966-2.1");
		public static NSString Named { get; } = new NSString ("NSNamedColorSpace");
		public virtual string LocalizedName { get; }
		public virtual CGColorSpace ColorSpace => CGColorSpace.CreateSrgb ();
	}
}
