// Stand-in for AppKit.NSFont: a font is its name, size, weight and traits (no glyphs here); metrics are
// estimated from the size.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSFont", true)]
	public partial class NSFont : NSObject
	{
		protected NSFont (NSObjectFlag t) : base (t) { }
		protected internal NSFont (IntPtr handle) : base (handle) { }
		NSFont (string name, nfloat size, nfloat weight, NSFontTraitMask traits)
		{
			FontName = name;
			PointSize = size > 0 ? size : SystemFontSize;
			Weight = weight;
			Traits = traits;
		}

		const string System = ".AppleSystemUIFont";

		public virtual string FontName { get; }
		public virtual nfloat PointSize { get; }
		public nfloat Weight { get; }
		public NSFontTraitMask Traits { get; }
		public virtual string FamilyName => FontName.Split ('-') [0];
		public virtual string DisplayName => FontName;
		public virtual nfloat Ascender => PointSize * 0.95;
		public virtual nfloat Descender => -PointSize * 0.25;
		public virtual nfloat Leading => 0;
		public virtual nfloat CapHeight => PointSize * 0.7;
		public virtual nfloat XHeight => PointSize * 0.5;
		public virtual nfloat LineHeight => Ascender - Descender + Leading;
		public virtual bool IsFixedPitch => (Traits & NSFontTraitMask.FixedPitch) != 0;

		public static nfloat SystemFontSize => 13;

		public static nfloat SystemFontSizeForControlSize (NSControlSize controlSize)
		{
			switch (controlSize) {
			case NSControlSize.Small: return 11;
			case NSControlSize.Mini: return 9;
			}
			return 13;
		}

		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (System, fontSize, NSFontWeight.Regular, 0);
		public static NSFont SystemFontOfSize (nfloat fontSize, nfloat weight) => new NSFont (System, fontSize, weight, weight >= NSFontWeight.Semibold ? NSFontTraitMask.Bold : 0);
		public static NSFont BoldSystemFontOfSize (nfloat fontSize) => new NSFont (System, fontSize, NSFontWeight.Bold, NSFontTraitMask.Bold);
		public static NSFont MessageFontOfSize (nfloat fontSize) => SystemFontOfSize (fontSize);

		public static NSFont FromFontName (string fontName, nfloat fontSize)
		{
			if (string.IsNullOrEmpty (fontName))
				return null;
			var lower = fontName.ToLowerInvariant ();
			var traits = (NSFontTraitMask) 0;
			if (lower.Contains ("bold"))
				traits |= NSFontTraitMask.Bold;
			if (lower.Contains ("italic") || lower.Contains ("oblique"))
				traits |= NSFontTraitMask.Italic;
			return new NSFont (fontName, fontSize, (traits & NSFontTraitMask.Bold) != 0 ? NSFontWeight.Bold : NSFontWeight.Regular, traits);
		}

		internal NSFont WithTraits (NSFontTraitMask mask)
		{
			var traits = Traits;
			if ((mask & NSFontTraitMask.Bold) != 0) traits |= NSFontTraitMask.Bold;
			if ((mask & NSFontTraitMask.Unbold) != 0) traits &= ~NSFontTraitMask.Bold;
			if ((mask & NSFontTraitMask.Italic) != 0) traits |= NSFontTraitMask.Italic;
			if ((mask & NSFontTraitMask.Unitalic) != 0) traits &= ~NSFontTraitMask.Italic;
			return new NSFont (FontName, PointSize, (traits & NSFontTraitMask.Bold) != 0 ? NSFontWeight.Bold : Weight, traits);
		}

		public override bool IsEqual (NSObject anObject) => anObject is NSFont f && f.FontName == FontName && f.PointSize == PointSize && f.Traits == Traits;
		public override int GetHashCode () => HashCode.Combine (FontName, PointSize, Traits);
		public override string Description => $"{FontName} {PointSize}pt";
	}

	/// <summary>Font weights (the values AppKit uses).</summary>
	public static partial class NSFontWeight
	{
		public static nfloat Light => -0.4;
		public static nfloat Regular => 0;
		public static nfloat Medium => 0.23;
		public static nfloat Semibold => 0.3;
		public static nfloat Bold => 0.4;
		public static nfloat Heavy => 0.56;
		public static nfloat Black => 0.62;
	}
}
