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
		public static NSColor FromCalibratedRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (red, green, blue, 1);
		public static NSColor FromDeviceRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
		public static NSColor FromWhite (nfloat white, nfloat alpha) => new NSColor (white, white, white, alpha);
		public static NSColor FromCalibratedWhite (nfloat white, nfloat alpha) => new NSColor (white, white, white, alpha);
		public static NSColor FromDeviceWhite (nfloat white, nfloat alpha) => new NSColor (white, white, white, alpha);
		public static NSColor FromCGColor (CGColor cgColor) => cgColor == null ? null : new NSColor (cgColor.Components [0], cgColor.Components [1], cgColor.Components [2], cgColor.Alpha);
		public static NSColor FromPatternImage (NSImage image) => new NSColor (0.5, 0.5, 0.5, 1, "pattern");

		static NSColor Named (string name, double r, double g, double b, double a = 1) => new NSColor (r, g, b, a, name);

		public static NSColor Black => Named ("black", 0, 0, 0);
		public static NSColor White => Named ("white", 1, 1, 1);
		public static NSColor Gray => Named ("gray", 0.5, 0.5, 0.5);
		public static NSColor DarkGray => Named ("darkGray", 1 / 3.0, 1 / 3.0, 1 / 3.0);
		public static NSColor LightGray => Named ("lightGray", 2 / 3.0, 2 / 3.0, 2 / 3.0);
		public static NSColor Red => Named ("red", 1, 0, 0);
		public static NSColor Green => Named ("green", 0, 1, 0);
		public static NSColor Blue => Named ("blue", 0, 0, 1);
		public static NSColor Yellow => Named ("yellow", 1, 1, 0);
		public static NSColor Orange => Named ("orange", 1, 0.5, 0);
		public static NSColor Brown => Named ("brown", 0.6, 0.4, 0.2);
		public static NSColor Clear => Named ("clear", 0, 0, 0, 0);
		public static NSColor ControlText => Named ("controlTextColor", 0, 0, 0, 0.85);
		public static NSColor DisabledControlText => Named ("disabledControlTextColor", 0, 0, 0, 0.25);
		public static NSColor LabelColor => Named ("labelColor", 0, 0, 0, 0.85);
		public static NSColor SecondaryLabelColor => Named ("secondaryLabelColor", 0, 0, 0, 0.5);
		public static NSColor TertiaryLabelColor => Named ("tertiaryLabelColor", 0, 0, 0, 0.26);
		public static NSColor TextColor => Named ("textColor", 0, 0, 0);
		public static NSColor TextBackground => Named ("textBackgroundColor", 1, 1, 1);
		public static NSColor WindowBackground => Named ("windowBackgroundColor", 0.93, 0.93, 0.93);
		public static NSColor ControlBackground => Named ("controlBackgroundColor", 1, 1, 1);
		public static NSColor Control => Named ("controlColor", 1, 1, 1);
		public static NSColor ControlShadow => Named ("controlShadowColor", 0.5, 0.5, 0.5);
		public static NSColor ControlDarkShadow => Named ("controlDarkShadowColor", 0, 0, 0);
		public static NSColor ControlHighlight => Named ("controlHighlightColor", 0.85, 0.85, 0.85);
		public static NSColor SelectedControl => Named ("selectedControlColor", 0.7, 0.84, 1);
		public static NSColor SelectedText => Named ("selectedTextColor", 0, 0, 0);
		public static NSColor SelectedTextBackground => Named ("selectedTextBackgroundColor", 0.7, 0.84, 1);
		public static NSColor AlternateSelectedControl => Named ("alternateSelectedControlColor", 0, 0.39, 0.88);
		public static NSColor Grid => Named ("gridColor", 0.9, 0.9, 0.9);
		public static NSColor Highlight => Named ("highlightColor", 1, 1, 1);
		public static NSColor Shadow => Named ("shadowColor", 0, 0, 0);
		public static NSColor LinkColor => Named ("linkColor", 0, 0.41, 0.85);
		public static NSColor KeyboardFocusIndicator => Named ("keyboardFocusIndicatorColor", 0, 0.4, 0.88, 0.5);
		public static NSColor SystemBlueColor => Named ("systemBlueColor", 0, 0.48, 1);
		public static NSColor SystemRedColor => Named ("systemRedColor", 1, 0.23, 0.19);
		public static NSColor SystemGrayColor => Named ("systemGrayColor", 0.56, 0.56, 0.58);

		public virtual nfloat RedComponent => r;
		public virtual nfloat GreenComponent => g;
		public virtual nfloat BlueComponent => b;
		public virtual nfloat AlphaComponent => a;
		public virtual nfloat BrightnessComponent => Math.Max (r, Math.Max (g, b));
		public virtual string ColorSpaceName => name != null && name.EndsWith ("Color") ? "NSNamedColorSpace" : "NSCalibratedRGBColorSpace";
		public virtual NSColorSpace ColorSpace => NSColorSpace.SRGBColorSpace;
		public virtual nint ComponentCount => 4;
		public virtual string ColorNameComponent => name;

		public virtual void GetComponents (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = r; green = g; blue = b; alpha = a;
		}

		public virtual void GetComponents (out nfloat [] components) => components = new [] { r, g, b, a };

		public virtual void GetRgba (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha) => GetComponents (out red, out green, out blue, out alpha);

		public virtual NSColor UsingColorSpace (NSColorSpace space) => this;
		public virtual NSColor UsingColorSpace (string colorSpaceName) => new NSColor (r, g, b, a);
		public virtual NSColor ColorWithAlphaComponent (nfloat alpha) => new NSColor (r, g, b, alpha);
		public virtual NSColor BlendedColor (nfloat fraction, NSColor color)
			=> new NSColor (r + (color.r - r) * fraction, g + (color.g - g) * fraction, b + (color.b - b) * fraction, a + (color.a - a) * fraction);
		public virtual NSColor HighlightWithLevel (nfloat val) => BlendedColor (val, White);
		public virtual NSColor ShadowWithLevel (nfloat val) => BlendedColor (val, Black);

		public virtual CGColor CGColor => new CGColor (r, g, b, a);

		/// <summary>Makes this the current fill and stroke color (there is no drawing here).</summary>
		public virtual void Set () => Current = this;
		public virtual void SetFill () => Current = this;
		public virtual void SetStroke () => Current = this;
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
		public static NSColorSpace GenericRGBColorSpace { get; } = new NSColorSpace ("Generic RGB");
		public static NSColorSpace DeviceRGBColorSpace { get; } = new NSColorSpace ("Device RGB");
		public static NSColorSpace CalibratedRGB => GenericRGBColorSpace;
		public static NSString Named { get; } = new NSString ("NSNamedColorSpace");
		public static NSString CalibratedRGBName { get; } = new NSString ("NSCalibratedRGBColorSpace");
		public virtual string LocalizedName { get; }
		public virtual CGColorSpace ColorSpace => CGColorSpace.CreateSrgb ();
		public virtual nint ColorSpaceModel => 1;
	}
}
