// Stand-in for CoreGraphics' geometry structs (CGPoint, CGSize, CGRect).
using System;

namespace CoreGraphics
{
	[Serializable]
	public partial struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;
		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public CGPoint (nfloat x, nfloat y) { X = x; Y = y; }
		public bool IsEmpty => X == 0 && Y == 0;
		public bool Equals (CGPoint other) => X == other.X && Y == other.Y;
		public override bool Equals (object obj) => obj is CGPoint p && Equals (p);
		public override int GetHashCode () => HashCode.Combine (X, Y);
		public static bool operator == (CGPoint a, CGPoint b) => a.Equals (b);
		public static bool operator != (CGPoint a, CGPoint b) => !a.Equals (b);
		public static CGPoint operator + (CGPoint p, CGSize s) => new CGPoint (p.X + s.Width, p.Y + s.Height);
		public static CGPoint operator - (CGPoint p, CGSize s) => new CGPoint (p.X - s.Width, p.Y - s.Height);
		public override string ToString () => $"{{{X}, {Y}}}";
	}

	[Serializable]
	public partial struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty;
		public nfloat Width { get; set; }
		public nfloat Height { get; set; }
		public CGSize (nfloat width, nfloat height) { Width = width; Height = height; }
		public bool IsEmpty => Width == 0 && Height == 0;
		public bool Equals (CGSize other) => Width == other.Width && Height == other.Height;
		public override bool Equals (object obj) => obj is CGSize s && Equals (s);
		public override int GetHashCode () => HashCode.Combine (Width, Height);
		public static bool operator == (CGSize a, CGSize b) => a.Equals (b);
		public static bool operator != (CGSize a, CGSize b) => !a.Equals (b);
		public override string ToString () => $"{{{Width}, {Height}}}";
	}

	[Serializable]
	public partial struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty;
		public static readonly CGRect Null = new CGRect (double.PositiveInfinity, double.PositiveInfinity, 0, 0);

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint (x, y); Size = new CGSize (width, height); }
		public CGRect (CGPoint location, CGSize size) { Location = location; Size = size; }

		public CGPoint Location { get; set; }
		public CGSize Size { get; set; }
		public nfloat X { get => Location.X; set => Location = new CGPoint (value, Y); }
		public nfloat Y { get => Location.Y; set => Location = new CGPoint (X, value); }
		public nfloat Width { get => Size.Width; set => Size = new CGSize (value, Height); }
		public nfloat Height { get => Size.Height; set => Size = new CGSize (Width, value); }
		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public nfloat GetMinX () => (nfloat) Math.Min (X, X + Width);
		public nfloat GetMaxX () => (nfloat) Math.Max (X, X + Width);
		public nfloat GetMidX () => X + Width / 2;
		public nfloat GetMinY () => (nfloat) Math.Min (Y, Y + Height);
		public nfloat GetMaxY () => (nfloat) Math.Max (Y, Y + Height);
		public nfloat GetMidY () => Y + Height / 2;
		public bool IsEmpty => Width <= 0 || Height <= 0;

		public bool Contains (CGPoint p) => p.X >= GetMinX () && p.X < GetMaxX () && p.Y >= GetMinY () && p.Y < GetMaxY ();
		public bool Contains (CGRect r) => r.GetMinX () >= GetMinX () && r.GetMaxX () <= GetMaxX () && r.GetMinY () >= GetMinY () && r.GetMaxY () <= GetMaxY ();
		public bool IntersectsWith (CGRect r) => r.GetMinX () < GetMaxX () && GetMinX () < r.GetMaxX () && r.GetMinY () < GetMaxY () && GetMinY () < r.GetMaxY ();

		public static CGRect Intersect (CGRect a, CGRect b)
		{
			if (!a.IntersectsWith (b))
				return Empty;
			var x = Math.Max (a.GetMinX (), b.GetMinX ());
			var y = Math.Max (a.GetMinY (), b.GetMinY ());
			return new CGRect (x, y, Math.Min (a.GetMaxX (), b.GetMaxX ()) - x, Math.Min (a.GetMaxY (), b.GetMaxY ()) - y);
		}

		public static CGRect Union (CGRect a, CGRect b)
		{
			var x = Math.Min (a.GetMinX (), b.GetMinX ());
			var y = Math.Min (a.GetMinY (), b.GetMinY ());
			return new CGRect (x, y, Math.Max (a.GetMaxX (), b.GetMaxX ()) - x, Math.Max (a.GetMaxY (), b.GetMaxY ()) - y);
		}

		public CGRect Inset (nfloat dx, nfloat dy) => new CGRect (X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
		public void Offset (nfloat dx, nfloat dy) => Location = new CGPoint (X + dx, Y + dy);

		public bool Equals (CGRect other) => Location == other.Location && Size == other.Size;
		public override bool Equals (object obj) => obj is CGRect r && Equals (r);
		public override int GetHashCode () => HashCode.Combine (Location, Size);
		public static bool operator == (CGRect a, CGRect b) => a.Equals (b);
		public static bool operator != (CGRect a, CGRect b) => !a.Equals (b);
		public override string ToString () => $"{{{Location}, {Size}}}";
	}
}
