// Stand-in for CoreGraphics.CGContext: a drawing context that keeps its state (colors, line, transform, path)
// and draws nothing; there is no renderer here.
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace CoreGraphics
{
	public partial class CGContext : INativeObject, IDisposable
	{
		readonly Stack<(CGColor fill, CGColor stroke, nfloat width, CGAffineTransform ctm, nfloat alpha)> states = new Stack<(CGColor, CGColor, nfloat, CGAffineTransform, nfloat)> ();
		CGPath path = new CGPath ();

		public CGContext () { }

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public CGColor FillColor { get; private set; } = new CGColor (0, 0, 0, 1);
		public CGColor StrokeColor { get; private set; } = new CGColor (0, 0, 0, 1);
		public nfloat LineWidth { get; private set; } = 1;
		public nfloat Alpha { get; private set; } = 1;

		public void SetFillColor (CGColor color) => FillColor = color;
		public void SetFillColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) => FillColor = new CGColor (red, green, blue, alpha);
		public void SetStrokeColor (CGColor color) => StrokeColor = color;
		public void SetStrokeColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) => StrokeColor = new CGColor (red, green, blue, alpha);
		public void SetLineWidth (nfloat w) => LineWidth = w;

		public void BeginPath () => path = new CGPath ();
		public void ClosePath () => path.CloseSubpath ();
		public void MoveTo (nfloat x, nfloat y) => path.MoveToPoint (x, y);
		public void AddLineToPoint (nfloat x, nfloat y) => path.AddLineToPoint (x, y);
		public void AddRect (CGRect rect) => path.AddRect (rect);
		public void AddEllipseInRect (CGRect rect) => path.AddEllipseInRect (rect);
		public void AddPath (CGPath path) => this.path.AddPath (path);

		public void FillPath () => path = new CGPath ();
		public void StrokePath () => path = new CGPath ();
		public void DrawPath (CGPathDrawingMode mode) => path = new CGPath ();
		public void Clip () => path = new CGPath ();
		public void DrawImage (CGRect rect, CGImage image) { }

		public void Dispose () { }
	}

	public enum CGPathDrawingMode { Fill, EOFill, Stroke, FillStroke, EOFillStroke }
}
