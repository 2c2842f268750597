// Stand-in for CoreGraphics.CGColor and CGColorSpace: a color is its RGBA components.
using System;
using ObjCRuntime;

namespace CoreGraphics
{
	public partial class CGColor : INativeObject, IDisposable, IEquatable<CGColor>
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) { Components = new nfloat [] { red, green, blue, alpha }; }
		public CGColor (nfloat red, nfloat green, nfloat blue) : this (red, green, blue, 1) { }
		public CGColor (nfloat gray, nfloat alpha) : this (gray, gray, gray, alpha) { }
		public CGColor (CGColor source, nfloat alpha) : this (source.Components [0], source.Components [1], source.Components [2], alpha) { }
		public CGColor (CGColorSpace colorspace, nfloat [] components) : this (components [0], components.Length > 2 ? components [1] : components [0], components.Length > 2 ? components [2] : components [0], components [components.Length - 1]) { }

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public nfloat [] Components { get; }
		public nfloat Alpha => Components [3];
		public CGColorSpace ColorSpace => CGColorSpace.CreateDeviceRGB ();

		public static CGColor CreateSrgb (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new CGColor (red, green, blue, alpha);
		public static CGColor FromRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new CGColor (red, green, blue, alpha);

		public bool Equals (CGColor other) => other != null && other.Components [0] == Components [0] && other.Components [1] == Components [1] && other.Components [2] == Components [2] && other.Alpha == Alpha;
		public override bool Equals (object obj) => obj is CGColor c && Equals (c);
		public override int GetHashCode () => HashCode.Combine (Components [0], Components [1], Components [2], Alpha);
		public void Dispose () { }
	}

	public partial class CGColorSpace : INativeObject, IDisposable
	{
		CGColorSpace (string name) { Name = name; }
		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public string Name { get; }
		public nint Components => Name == "gray" ? 1 : 3;
		public static CGColorSpace CreateDeviceRGB () => new CGColorSpace ("rgb");
		public static CGColorSpace CreateSrgb () => new CGColorSpace ("rgb");
		public void Dispose () { }
	}
}
