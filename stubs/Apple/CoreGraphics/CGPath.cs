// Stand-in for CoreGraphics.CGPath: the path's points and bounds (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace CoreGraphics
{
	public partial class CGPath : INativeObject, IDisposable
	{
		internal readonly List<CGPoint> points = new List<CGPoint> ();
		CGPoint current;

		public CGPath () { }
		public CGPath (CGPath reference) { points.AddRange (reference.points); current = reference.current; }

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public CGPoint CurrentPoint => current;
		public bool IsEmpty => points.Count == 0;

		public CGRect BoundingBox {
			get {
				if (points.Count == 0)
					return CGRect.Null;
				double minX = points.Min (p => (double) p.X), minY = points.Min (p => (double) p.Y);
				return new CGRect (minX, minY, points.Max (p => (double) p.X) - minX, points.Max (p => (double) p.Y) - minY);
			}
		}

		void Add (CGPoint p) { points.Add (p); current = p; }

		public void MoveToPoint (nfloat x, nfloat y) => Add (new CGPoint (x, y));
		public void MoveToPoint (CGPoint point) => Add (point);
		public void AddLineToPoint (nfloat x, nfloat y) => Add (new CGPoint (x, y));
		public void AddLineToPoint (CGPoint point) => Add (point);
		public void AddRect (CGRect rect) { Add (rect.Location); Add (new CGPoint (rect.Right, rect.Bottom)); }
		public void AddEllipseInRect (CGRect rect) => AddRect (rect);
		public void AddArc (nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) => AddRect (new CGRect (x - radius, y - radius, radius * 2, radius * 2));
		public void CloseSubpath () { if (points.Count > 0) current = points [0]; }
		public void AddPath (CGPath path) { foreach (var p in path.points) Add (p); }

		public bool ContainsPoint (CGPoint point, bool eoFill) => BoundingBox.Contains (point);
		public void Dispose () { }
	}
}
