using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a vector path graphics object.
	/// </summary>
	public class PdfPath
	{
		#region Members

		/// <summary>
		/// The bounds start inverted (min at Double.MaxValue, max at Double.MinValue), so the first
		/// SetBoundaries call replaces all four.
		/// </summary>
		private double minX;
		private double minY;
		private double maxX;
		private double maxY;
		/// <summary>
		/// This field is holding path data.
		/// </summary>
		private PdfBlockStream _pathBlockStream;

		/// <summary>
		/// This field contains current path ending point.
		/// </summary>
		private PdfPoint _currentPoint;

		/// <summary>
		/// This field contains current subpath starting point.
		/// </summary>
		private PdfPoint _startingPoint;

		/// <summary>
		/// This field contains last explicitly defined bezier curve control point.
		/// </summary>
		private PdfPoint _lastPoint;

		#endregion

		#region Construction

		/// <summary>
		/// Inititializes a new instance of a PdfPath class and sets default values to it's members.
		/// </summary>
		public PdfPath()
		{
			_pathBlockStream = new PdfBlockStream();
			_currentPoint = new PdfPoint();
			_startingPoint = new PdfPoint();
			_lastPoint = null;
			// Until a point is added, PathBoundaries gives a rectangle whose origin is
			// Double.MaxValue and whose size is far negative, so callers get no usable empty box.
			this.minX = minY = Double.MaxValue;
			this.maxX = maxY = Double.MinValue;
		}

		#endregion

		/// <summary>
		/// Gets path data.
		/// </summary>
		internal PdfBlockStream PathContent
		{
			get
			{
				return _pathBlockStream;
			}
		}

		/// <summary>
		/// Gets current point.
		/// </summary>
		internal PdfPoint CurrentPoint
		{
			get
			{
				return _currentPoint;
			}
		}

		/// <summary>
		/// Width and height come from the tracked extremes, e.g. points (10,20) and (40,5) give
		/// origin (10,5) with size 30 by 15.
		/// </summary>
		internal PdfVisualRectangle PathBoundaries
		{
			get
			{
				return new PdfVisualRectangle(minX, minY, this.maxX - minX, this.maxY - minY);
			}
		}

		/// <summary>
		/// Each call only widens the box and never shrinks it, so bounds cover every point ever
		/// added, including control points that the curve itself may not reach.
		/// </summary>
		private void SetBoundaries(double x, double y)
		{
			if (x < minX)
			{
				minX = x;
			}

			if (y < minY)
			{
				minY = y;
			}

			if (x > maxX)
			{
				maxX = x;
			}

			if (y > maxY)
			{
				maxY = y;
			}
		}
		#region Public APIs

		/// <summary>
		/// Adds another path to the current PdfPath.
		/// </summary>
		/// <param name="path">The path whose content is appended.</param>
		public void AddPath(PdfPath path)
		{
			// Only the stream content is copied; this path's bounds, current point and last
			// control point stay as they were.
			path.PathContent.WriteTo(_pathBlockStream);
		}

		/// <summary>
		/// Starts a new subpath at the specified point.
		/// </summary>
		/// <param name="x">X-coordinate of the subpath starting point.</param>
		/// <param name="y">Y-coordinate of the subpath starting point.</param>
		public void StartSubpath(double x, double y)
		{
			_currentPoint.X = x;
			_currentPoint.Y = y;
			_startingPoint.X = x;
			_startingPoint.Y = y;
			FunctionEditor.ChangeMenu(this._pathBlockStream, x, y);
			// Clearing the reflected control point makes a following smooth curve start its first
			// control point at the current point.
			_lastPoint = null;
			SetBoundaries(x, y);
		}

		/// <summary>
		/// The offsets are relative to the current point, and the new subpath starts where the move
		/// ends.
		/// </summary>
		internal void StartRelativeSubpath(double x, double y)
		{
			this._currentPoint.X += x;
			this._currentPoint.Y += y;
			this._startingPoint.X = _currentPoint.X;
			this._startingPoint.Y = _currentPoint.Y;
			FunctionEditor.ChangeMenu(this._pathBlockStream, _currentPoint.X, _currentPoint.Y);
			_lastPoint = null;
			SetBoundaries(_currentPoint.X, _currentPoint.Y);
		}

		/// <summary>
		/// Adds a straight line to the current path.
		/// </summary>
		/// <param name="x">X-coordinate of the line ending point.</param>
		/// <param name="y">Y-coordinate of the line ending point.</param>
		public void AddLineTo(double x, double y)
		{
			_currentPoint.X = x;
			_currentPoint.Y = y;
			FunctionEditor.RemoveAspect(this._pathBlockStream, x, y);
			_lastPoint = null;
			SetBoundaries(_currentPoint.X, _currentPoint.Y);
		}

		internal void AddRelativeLineTo(double x, double y)
		{
			this._currentPoint.X += x;
			this._currentPoint.Y += y;
			FunctionEditor.RemoveAspect(this._pathBlockStream, _currentPoint.X, _currentPoint.Y);
			_lastPoint = null;
			SetBoundaries(_currentPoint.X, _currentPoint.Y);
		}

		/// <summary>
		/// Adds a polyline to the current path.
		/// </summary>
		/// <param name="points">The points that specify the vertices of the polyline. Cannot be null.</param>
		public void AddPolyLineTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}

			// An empty array passes the null check and writes nothing, but then reading
			// points[Length - 1] throws IndexOutOfRangeException.
			for (int i = 0; i < points.Length; i++)
			{
				FunctionEditor.RemoveAspect(this._pathBlockStream, points[i].X, points[i].Y);
				SetBoundaries(points[i].X, points[i].Y);
			}

			// The current point becomes the last vertex only after every segment has been written.
			_currentPoint.X = points[points.Length - 1].X;
			_currentPoint.Y = points[points.Length - 1].Y;
			_lastPoint = null;
		}

		/// <summary>
		/// Adds a polygon to the current path.
		/// </summary>
		/// <param name="points">Array of points that define a polygon.</param>
		public void AddPolygon(PdfPoint[] points)
		{
			if (points == null || points.Length == 0)
			{
				throw new ArgumentNullException("points", "points cannot be null or empty.");
			}

			// The first vertex opens a new subpath; the rest are joined with lines, and the
			// subpath is closed afterwards.
			FunctionEditor.ChangeMenu(_pathBlockStream, points[0].X, points[0].Y);
			SetBoundaries(points[0].X, points[0].Y);

			for (int i = 1; i < points.Length; i++)
			{
				FunctionEditor.RemoveAspect(_pathBlockStream, points[i].X, points[i].Y);
				SetBoundaries(points[i].X, points[i].Y);
			}

			FunctionEditor.AddDomain(_pathBlockStream);

			// The current point is set to the last vertex rather than to the first one, where
			// closing returns the pen, and the subpath start is left unchanged.
			_currentPoint.X = points[points.Length - 1].X;
			_currentPoint.Y = points[points.Length - 1].Y;
			_lastPoint = null;
		}

		/// <summary>
		/// Adds an elliptical arc to the current path.
		/// </summary>
		/// <param name="left">X-coordinate of the left edge of the bounding rectangle.</param>
		/// <param name="top">Y-coordinate of the top edge of the bounding rectangle.</param>
		/// <param name="width">Width of the bounding rectangle.</param>
		/// <param name="height">Height of the bounding rectangle.</param>
		/// <param name="startAngle">Fractional position of the starting point along the ellipse, measured in degrees counterclockwise from the horizontal.</param>
		/// <param name="sweepAngle">Fractional distance to travel along the ellipse, measured in degrees counterclockwise.</param>
		public void AddArc(double left, double top, double width, double height, double startAngle, double sweepAngle)
		{
			// Only the bounding rectangle is added to the bounds, and the current point and last
			// control point stay unchanged.
			FunctionEditor.AllocateReference(_pathBlockStream, left, top, width, height, startAngle, sweepAngle, 0, 0);
			SetBoundaries(left, top);
			// Bounds assume a positive width and height, though the min/max checks also handle
			// negative sizes.
			SetBoundaries(left + width, top + height);
		}

		/// <summary>
		/// Adds a rectangle to the current path.
		/// </summary>
		/// <param name="left">X-coordinate of the left edge of the rectangle.</param>
		/// <param name="top">Y-coordinate of the top edge of the rectangle.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		public void AddRectangle(double left, double top, double width, double height)
		{
			Mivoza.Pdf.NetStandard.FunctionEditor.BuildSymbol(this._pathBlockStream, left, top, width, height, 0);
			SetBoundaries(left, top);
			SetBoundaries(left + width, top + height);
		}

		/// <summary>
		/// Adds an ellipse to the current path.
		/// </summary>
		/// <param name="left">X-coordinate of the left edge of the bounding rectangle.</param>
		/// <param name="top">Y-coordinate of the top edge of the bounding rectangle.</param>
		/// <param name="width">Width of the bounding rectangle.</param>
		/// <param name="height">Height of the bounding rectangle.</param>
		public void AddEllipse(double left, double top, double width, double height)
		{
			Mivoza.Pdf.NetStandard.FunctionEditor.DisposeSymbol(this._pathBlockStream, left, top, width, height, 0);
			SetBoundaries(left, top);
			SetBoundaries(left + width, top + height);
		}

		/// <summary>
		/// Adds a round rectangle to the current path.
		/// </summary>
		/// <param name="left">X-coordinate of the left edge of the rectangle.</param>
		/// <param name="top">Y-coordinate of the top edge of the rectangle.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		/// <param name="ellipseWidth">Width of the ellipse used to round the corners.</param>
		/// <param name="ellipseHeight">Height of the ellipse used to round the corners.</param>
		public void AddRoundRectangle(double left, double top, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			Mivoza.Pdf.NetStandard.FunctionEditor.ViewMemory(this._pathBlockStream, left, top, width, height, ellipseWidth, ellipseHeight, 0);
			SetBoundaries(left, top);
			SetBoundaries(left + width, top + height);
		}

		/// <summary>
		/// Adds a beziер curve to the current path.
		/// </summary>
		/// <param name="x1">X-coordinate of the first control point.</param>
		/// <param name="y1">Y-coordinate of the first control point.</param>
		/// <param name="x2">X-coordinate of the second control point.</param>
		/// <param name="y2">Y-coordinate of the second control point.</param>
		/// <param name="x3">X-coordinate of ending point.</param>
		/// <param name="y3">Y-coordinate of the ending point.</param>
		public void AddBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			FunctionEditor.GenerateAssistant(_pathBlockStream, x1, y1, x2, y2, x3, y3);

			_currentPoint.X = x3;
			_currentPoint.Y = y3;

			// The second control point is reflected through the end point, e.g. x2=4, x3=10 gives
			// 16, so a later smooth curve keeps the tangent continuous.
			_lastPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));

			SetBoundaries(x1, y1);
			SetBoundaries(x2, y2);
			SetBoundaries(x3, y3);
		}

		internal void AddRelativeBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			AddBezierTo(_currentPoint.X + x1, _currentPoint.Y + y1, _currentPoint.X + x2, _currentPoint.Y + y2, _currentPoint.X + x3, _currentPoint.Y + y3);
		}

		/// <summary>
		/// When the previous segment was not a curve, the first control point falls back to the
		/// current point.
		/// </summary>
		internal void AddSmoothBezierTo(double x2, double y2, double x3, double y3)
		{
			if (_lastPoint != null)
			{
				FunctionEditor.GenerateAssistant(_pathBlockStream, _lastPoint.X, _lastPoint.Y, x2, y2, x3, y3);
				SetBoundaries(_lastPoint.X, _lastPoint.Y);
			}
			else
			{
				FunctionEditor.GenerateAssistant(_pathBlockStream, _currentPoint.X, _currentPoint.Y, x2, y2, x3, y3);
				SetBoundaries(_currentPoint.X, _currentPoint.Y);
			}
			SetBoundaries(x2, y2);
			SetBoundaries(x3, y3);

			_currentPoint.X = x3;
			_currentPoint.Y = y3;

			_lastPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
		}

		internal void AddRelativeSmoothBezierTo(double x2, double y2, double x3, double y3)
		{
			AddSmoothBezierTo(_currentPoint.X + x2, _currentPoint.Y + y2, _currentPoint.X + x3, _currentPoint.Y + y3);
		}

		internal void AddQuadraticBezierTo(double x2, double y2, double x3, double y3)
		{
			// A quadratic control point is raised to cubic form: each cubic control point lies two
			// thirds of the way from an end point toward it, e.g. start 0, control 3, end 6 gives
			// 2 and 4.
			double M1x = (x2 * 2 + _currentPoint.X) / 3.0;
			double M1y = (y2 * 2 + _currentPoint.Y) / 3.0;
			double M2x = (x2 * 2 + x3) / 3.0;
			double M2y = (y2 * 2 + y3) / 3.0;

			FunctionEditor.GenerateAssistant(_pathBlockStream, M1x, M1y, M2x, M2y, x3, y3);

			_currentPoint.X = x3;
			_currentPoint.Y = y3;

			SetBoundaries(M1x, M1y);
			SetBoundaries(M2x, M2y);
			SetBoundaries(x3, y3);

			// The reflection uses the quadratic control point x2, not the cubic M2, so a smooth
			// quadratic continues from the right point.
			_lastPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
		}

		internal void AddRelativeQuadraticBezierTo(double x2, double y2, double x3, double y3)
		{
			AddQuadraticBezierTo(_currentPoint.X + x2, _currentPoint.Y + y2, _currentPoint.X + x3, _currentPoint.Y + y3);
		}

		/// <summary>
		/// The reflected point from the last curve, or else the current point, becomes the
		/// quadratic control point.
		/// </summary>
		internal void AddSmoothQuadraticBezierTo(double x2, double y2)
		{
			if (_lastPoint != null)
			{
				AddQuadraticBezierTo(_lastPoint.X, _lastPoint.Y, x2, y2);
			}
			else
			{
				AddQuadraticBezierTo(_currentPoint.X, _currentPoint.Y, x2, y2);
			}
		}

		internal void AddRelativeSmoothQuadraticBezierTo(double i, double i1)
		{
			AddSmoothQuadraticBezierTo(_currentPoint.X + i, _currentPoint.Y + i1);
		}

		/// <summary>
		/// Adds a poly beziér curve.
		/// </summary>
		/// <param name="points">The points which define a poly beziér curve.
		/// First three points are first beziér curve.
		/// Second, third and fourth points are second beziér curve and so on.
		/// The lenght of the array should be multiple of 3 and greater than are equal to 3.</param>
		public void AddPolyBezierTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}

			if (points.Length < 3)
			{
				throw new ArgumentException("points array must have at least 3 elements.", "points");
			}

			// Curves are read in groups of three without overlap; a length that is not a multiple
			// of 3 throws IndexOutOfRangeException on the last group.
			for (int i = 0; i < points.Length; i += 3)
			{
				AddBezierTo(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
			}
		}

		/// <summary>
		/// Closes current subpath.
		/// </summary>
		public void CloseSubpath()
		{
			// Closing returns the pen to the subpath start, so relative commands after it are
			// measured from there.
			_currentPoint.X = _startingPoint.X;
			_currentPoint.Y = _startingPoint.Y;
			FunctionEditor.AddDomain(this._pathBlockStream);
		}
		#endregion
	}
}
