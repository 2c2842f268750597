/*
 * Writes PDF content-stream operators to a Stream and works out the geometry they need: rotation
 * about a pivot, page-rotation matrices, clipping a polygon to a rectangle, and cubic Bézier
 * curves for arcs, ellipses and rounded rectangles. The shape writers build their corner and
 * control points first, rotate each one through GenerateEmulator about the shape's origin corner,
 * and only then emit m, l, c, y and h through the small operator writers. Numeric operands go to
 * StreamSite.BatchBuildConnection and operator text goes to StreamSite.CheckActivator, operands
 * first, as PDF syntax requires. Callers must pair q with Q, BT with ET, and BMC or BDC with EMC
 * themselves.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Every member is static and the class has no fields, so calls share nothing except the stream
	/// passed in.
	/// </summary>
	internal class FunctionEditor
	{
		#region Public Methods

		/// <summary>
		/// Rotates the point (firstName, uriCollection) about the pivot (handler, syncObjectLength)
		/// by containerAvailable degrees and returns the result through the two out values. Y is
		/// measured downward. Example: pivot (0,0), point (10,0), 90 degrees gives radius 10 and
		/// angle 0+90, so the result is (about 0, -10).
		/// </summary>
		internal static void GenerateEmulator(double handler, double syncObjectLength, double firstName,
			double uriCollection, double containerAvailable, out double nextAddress, out double uri)
			{
			nextAddress = firstName;
			uri = uriCollection;

			// Distance from the pivot. A point that sits on the pivot has radius 0, so it comes
			// back as the pivot whatever the angle.
			var lastName = Math.Sqrt((firstName - handler) * (firstName - handler) + (uriCollection - syncObjectLength) * (uriCollection - syncObjectLength));
			// The Y difference is taken as pivot minus point. The angle is therefore measured with
			// Y flipped, and the sine is subtracted again below to undo the flip.
			var firstVersion = Math.Atan2(syncObjectLength - uriCollection, firstName - handler) * 180 / Math.PI;
			firstVersion += containerAvailable;

			// Converts from polar back to cartesian around the pivot. Degrees go back to radians
			// here because the angle was kept in degrees so the rotation could be added directly.
			nextAddress = handler + lastName * Math.Cos(firstVersion * Math.PI / 180);
			uri = syncObjectLength - lastName * Math.Sin(firstVersion * Math.PI / 180);
		}

		/// <summary>
		/// Returns the Expansion value of a PdfMatrix built from the given array. All
		/// interpretation of the array is left to PdfMatrix.
		/// </summary>
		internal static double CheckActivator(double[] handler)
		{
			var syncObjectLength = new PdfMatrix(handler);
			return syncObjectLength.Expansion;
		}

		/// <summary>
		/// Builds a six-value matrix [a b c d e f] that moves the box in handler (indices 0 to 3
		/// are read) to the origin under a rotation of 0, 90, 180 or 270. Example with box
		/// [10,20,110,220] at 0: the result is [1,0,0,1,-10,-20], so the corner (10,20) maps to
		/// (0,0).
		/// </summary>
		internal static double[] ReduceTreeNode(double[] handler, int syncObjectLength)
		{
			double[] firstName = null;
			// Only the four listed angles are handled. Any other value, including -90 or 360,
			// leaves the result null.
			switch (syncObjectLength)
			{
				case 0:
					firstName = new double[6] { 1, 0, 0, 1, -handler[0], -handler[1] };
					break;
				// Example at 90 with box [10,20,110,220]: x' = -y + 220 and y' = x - 10, so
				// (10,20) maps to (200,0) and (110,220) maps to (0,100). The box lands in [0,200]
				// by [0,100].
				case 90:
					firstName = new double[6] { 0, 1, -1, 0, handler[3], -handler[0] };
					break;
				case 180:
					firstName = new double[6] { -1, 0, 0, -1, handler[2], handler[3] };
					break;
				case 270:
					firstName = new double[6] { 0, -1, 1, 0, -handler[1], handler[2] };
					break;
			}
			return firstName;
		}

		/// <summary>
		/// Returns true only when every point lies inside the rectangle, as judged by
		/// IsPointInRectangle. An empty array returns true. Once one point fails, the &amp;&amp;
		/// skips the IsPointInRectangle calls for the remaining points.
		/// </summary>
		internal static bool BatchBuildConnection(PdfStandardRectangle handler, PdfPoint[] syncObjectLength)
		{
			bool firstName = true;

			for (int i = 0; i < syncObjectLength.Length; i++)
			{
				firstName = firstName && handler.IsPointInRectangle(syncObjectLength[i]);
			}

			return firstName;
		}

		/// <summary>
		/// Returns true when the rectangle's MapPoints gives back at least one point for the array.
		/// What counts as mapped is decided by PdfStandardRectangle.
		/// </summary>
		internal static bool SearchBuilder(PdfStandardRectangle handler, PdfPoint[] syncObjectLength)
		{
			return handler.MapPoints(syncObjectLength).Length != 0;
		}

		/// <summary>
		/// Clips the closed polygon syncObjectLength to the axis-aligned box from handler[0] (lower
		/// bounds) to handler[1] (upper bounds), using Sutherland–Hodgman: one pass per edge of the
		/// box. An empty polygon, or one entirely outside, yields an empty array. If handler[0]
		/// exceeds handler[1] on an axis, nothing can survive.
		/// </summary>
		internal static PdfPoint[] SplitMenu(PdfPoint[] handler, PdfPoint[] syncObjectLength)
		{
			// The passes are chained, and each feeds its output to the next. The order is: Y at
			// most handler[1].Y, X at most handler[1].X, Y at least handler[0].Y, X at least
			// handler[0].X.
			var firstName = RemoveIcon(handler[1].Y, new List<PdfPoint>(syncObjectLength));
			firstName = DisposePane(handler[1].X, firstName); // right
			firstName = IncreaseDrive(handler[0].Y, firstName); // top
			firstName = SelectReference(handler[0].X, firstName); // left
			return firstName.ToArray();
		}

		/// <summary>
		/// Keeps the part of the polygon with Y at or below the limit. Example with limit 5 and
		/// square (0,0),(10,0),(10,10),(0,10): the result is (0,0),(10,0),(10,5),(0,5). The two
		/// crossing edges are vertical, so their crossing points come from the X-equal branch.
		/// </summary>
		private static List<PdfPoint> RemoveIcon(double handler, List<PdfPoint> syncObjectLength)
		{
			var firstName = new List<PdfPoint>();
			for (var i = 0; i < syncObjectLength.Count; i++)
			{
				PdfPoint uriCollection = syncObjectLength[i];
				// The last vertex pairs with the first, so the closing edge of the polygon is
				// clipped too.
				PdfPoint containerAvailable = i == syncObjectLength.Count - 1 ? syncObjectLength[0] : syncObjectLength[i + 1];

				// Vertices exactly on the limit are kept. Because the crossing test below uses
				// strict inequalities, such a vertex never adds a duplicate intersection point.
				if (uriCollection.Y <= handler)
				{
					firstName.Add(uriCollection);
				}

				if (uriCollection.Y < handler && containerAvailable.Y > handler || uriCollection.Y > handler && containerAvailable.Y < handler)
				{
					// A vertical edge has no finite slope, so its crossing is taken directly at
					// the edge's X instead of going through SplitProject.
					if (uriCollection.X == containerAvailable.X)
					{
						firstName.Add(new PdfPoint(uriCollection.X, handler));
					}
					else
					{
						PdfPoint nextAddress = SplitProject(handler, uriCollection, containerAvailable);
						firstName.Add(nextAddress);
					}
				}
			}

			return firstName;
		}

		/// <summary>
		/// Keeps the part with X at or below the limit. It follows the same edge walk as
		/// RemoveIcon, with the axes swapped. The continue skips edges that do not strictly cross
		/// the line.
		/// </summary>
		private static List<PdfPoint> DisposePane(double handler, List<PdfPoint> syncObjectLength)
		{
			var firstName = new List<PdfPoint>();
			for (var i = 0; i < syncObjectLength.Count; i++)
			{
				PdfPoint uriCollection = syncObjectLength[i];
				PdfPoint containerAvailable = i == syncObjectLength.Count - 1 ? syncObjectLength[0] : syncObjectLength[i + 1];

				if (uriCollection.X <= handler)
				{
					firstName.Add(uriCollection);
				}

				if (!(uriCollection.X < handler && containerAvailable.X > handler) && !(uriCollection.X > handler && containerAvailable.X < handler))
				{
					continue;
				}

				// A horizontal edge crosses at its own Y. For a non-horizontal edge, SplitPackage
				// evaluates the edge's line at the limit X.
				if (uriCollection.Y == containerAvailable.Y)
				{
					firstName.Add(new PdfPoint(handler, uriCollection.Y));
				}
				else
				{
					PdfPoint nextAddress = SplitPackage(handler, uriCollection, containerAvailable);
					firstName.Add(nextAddress);
				}
			}

			return firstName;
		}

		/// <summary>
		/// Keeps the part with Y at or above the limit. Crossing points are found exactly as in
		/// RemoveIcon; only the kept side is reversed.
		/// </summary>
		private static List<PdfPoint> IncreaseDrive(double handler, List<PdfPoint> syncObjectLength)
		{
			var firstName = new List<PdfPoint>();
			for (var i = 0; i < syncObjectLength.Count; i++)
			{
				PdfPoint uriCollection = syncObjectLength[i];
				PdfPoint containerAvailable = i == syncObjectLength.Count - 1 ? syncObjectLength[0] : syncObjectLength[i + 1];

				if (uriCollection.Y >= handler)
				{
					firstName.Add(uriCollection);
				}

				if (uriCollection.Y > handler && containerAvailable.Y < handler || uriCollection.Y < handler && containerAvailable.Y > handler)
				{
					if (uriCollection.X == containerAvailable.X)
					{
						firstName.Add(new PdfPoint(uriCollection.X, handler));
					}
					else
					{
						PdfPoint nextAddress = SplitProject(handler, uriCollection, containerAvailable);
						firstName.Add(nextAddress);
					}
				}
			}

			return firstName;
		}

		/// <summary>
		/// Keeps the part with X at or above the limit. It mirrors DisposePane with the kept side
		/// reversed.
		/// </summary>
		private static List<PdfPoint> SelectReference(double handler, List<PdfPoint> syncObjectLength)
		{
			var firstName = new List<PdfPoint>();
			for (var i = 0; i < syncObjectLength.Count; i++)
			{
				PdfPoint uriCollection = syncObjectLength[i];
				PdfPoint containerAvailable = i == syncObjectLength.Count - 1 ? syncObjectLength[0] : syncObjectLength[i + 1];

				if (uriCollection.X >= handler)
				{
					firstName.Add(uriCollection);
				}

				if (uriCollection.X < handler && containerAvailable.X > handler || uriCollection.X > handler && containerAvailable.X < handler)
				{
					if (uriCollection.Y == containerAvailable.Y)
					{
						firstName.Add(new PdfPoint(handler, uriCollection.Y));
					}
					else
					{
						PdfPoint nextAddress = SplitPackage(handler, uriCollection, containerAvailable);
						firstName.Add(nextAddress);
					}
				}
			}

			return firstName;
		}

		/// <summary>
		/// Returns the point where the line through the two points meets the vertical line X =
		/// handler. Example: the line through (0,2) and (4,10) is y = 2x + 2, so handler 1 gives
		/// (1,4).
		/// </summary>
		private static PdfPoint SplitPackage(double handler, PdfPoint syncObjectLength, PdfPoint firstName)
		{
			double uriCollection, containerAvailable;
			IncreasePath(syncObjectLength, firstName, out uriCollection, out containerAvailable);
			return new PdfPoint { X = handler, Y = uriCollection * handler + containerAvailable };
		}
		/// <summary>
		/// Returns the point where the line through the two points meets the horizontal line Y =
		/// handler. Callers reach this only for strictly crossing edges, so the two Y values differ
		/// and the slope is never zero. Example: y = 2x + 2 at handler 6 gives x = 2.
		/// </summary>
		private static PdfPoint SplitProject(double handler, PdfPoint syncObjectLength, PdfPoint firstName)
		{
			double uriCollection, containerAvailable;
			IncreasePath(syncObjectLength, firstName, out uriCollection, out containerAvailable);
			return new PdfPoint { X = (handler - containerAvailable) / uriCollection, Y = handler };
		}

		/// <summary>
		/// Computes the slope and Y-intercept of the line through two points. Example: (0,2) and
		/// (4,10) give slope 8/4 = 2 and intercept (2·4 - 10·0)/4 = 2. Equal X values divide by
		/// zero, which is why the clip passes branch off vertical edges.
		/// </summary>
		private static void IncreasePath(PdfPoint handler, PdfPoint syncObjectLength, out double firstName, out double uriCollection)
		{
			firstName = (syncObjectLength.Y - handler.Y) / (syncObjectLength.X - handler.X);
			uriCollection = (handler.Y * syncObjectLength.X - syncObjectLength.Y * handler.X) / (syncObjectLength.X - handler.X);
		}

		/// <summary>
		/// Approximates an elliptical arc with cubic Béziers. The ellipse is inscribed in the box
		/// at (handler, syncObjectLength) with width firstName and height uriCollection. The arc
		/// starts at containerAvailable degrees and sweeps nextAddress degrees. A point at angle t
		/// is (cx + rx·cos t, cy - ry·sin t).
		/// </summary>
		internal static double[] ShowReference(double handler, double syncObjectLength, double firstName,
			double uriCollection, double containerAvailable, double nextAddress)
		{
			double firstVersion;
			int lastName;

			// Each curve segment covers at most 90 degrees. Example: a sweep of 200 gives
			// ceil(2.22) = 3 segments of 66.67 degrees each; a sweep of -270 gives 3 segments of
			// -90.
			if (Math.Abs(nextAddress) <= 90)
			{
				firstVersion = nextAddress;
				lastName = 1;
			}
			else
			{
				lastName = (int)Math.Ceiling(Math.Abs(nextAddress) / 90);
				firstVersion = nextAddress / lastName;
			}

			// Each segment takes eight values: start X,Y, first control X,Y, second control X,Y,
			// end X,Y. Each segment's end equals the next segment's start.
			var keywordsPosition = new double[lastName * 8];

			double cancelLength = firstName / 2;
			double onLineIndicator = uriCollection / 2;

			// Uses half the segment angle, in radians. The control-point factor is 4/3·(1 - cos
			// h)/sin h. For a 90-degree segment, h is 45 degrees and the factor is about 0.5523.
			// Abs makes it positive, and the sign branch below sets the direction.
			var oldVersion = (double)(firstVersion * Math.PI / (2 * 180));
			var targetVersion = (double)Math.Abs((4 * (1 - Math.Cos(oldVersion)) / 3) / Math.Sin(oldVersion));

			for (int i = 0; i < lastName; i++)
			{
				var syncObjectLength0 = handler + firstName / 2;
				var targetYear = syncObjectLength + uriCollection / 2;

				// Start and end angles of segment i, both offset from the start angle
				// containerAvailable.
				var errorContent = (double)((containerAvailable + i * firstVersion) * Math.PI / 180);
				var optionPath = (double)((containerAvailable + (i + 1) * firstVersion) * Math.PI / 180);

				var firstPath = (double)Math.Cos(errorContent);
				var length = (double)Math.Cos(optionPath);
				var lastPath = (double)Math.Sin(errorContent);
				var firstVector = (double)Math.Sin(optionPath);

				// Control points lie along the tangent at each end. A negative sweep runs the
				// other way round, so the sign of the tangent offset flips between the two
				// branches.
				if (firstVersion > 0)
				{
					keywordsPosition[8 * i] = syncObjectLength0 + cancelLength * firstPath;
					keywordsPosition[8 * i + 1] = targetYear - onLineIndicator * lastPath;
					keywordsPosition[8 * i + 2] = syncObjectLength0 + cancelLength * (firstPath - targetVersion * lastPath);
					keywordsPosition[8 * i + 3] = targetYear - onLineIndicator * (lastPath + targetVersion * firstPath);
					keywordsPosition[8 * i + 4] = syncObjectLength0 + cancelLength * (length + targetVersion * firstVector);
					keywordsPosition[8 * i + 5] = targetYear - onLineIndicator * (firstVector - targetVersion * length);
					keywordsPosition[8 * i + 6] = syncObjectLength0 + cancelLength * length;
					keywordsPosition[8 * i + 7] = targetYear - onLineIndicator * firstVector;
				}
				else
				{
					keywordsPosition[8 * i] = syncObjectLength0 + cancelLength * firstPath;
					keywordsPosition[8 * i + 1] = targetYear - onLineIndicator * lastPath;
					keywordsPosition[8 * i + 2] = syncObjectLength0 + cancelLength * (firstPath + targetVersion * lastPath);
					keywordsPosition[8 * i + 3] = targetYear - onLineIndicator * (lastPath - targetVersion * firstPath);
					keywordsPosition[8 * i + 4] = syncObjectLength0 + cancelLength * (length - targetVersion * firstVector);
					keywordsPosition[8 * i + 5] = targetYear - onLineIndicator * (firstVector + targetVersion * length);
					keywordsPosition[8 * i + 6] = syncObjectLength0 + cancelLength * length;
					keywordsPosition[8 * i + 7] = targetYear - onLineIndicator * firstVector;
				}
			}

			return keywordsPosition;
		}

		/// <summary>
		/// Writes the cm operators that map a box into a page shown rotated by nextAddress degrees.
		/// The page is translated to a corner picked from the four edge values, rotated, then
		/// flipped in Y. Values other than 0, 90, 180, 270 and -90 write nothing.
		/// </summary>
		internal static void SelectMenuItem(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, int nextAddress)
		{
			if (nextAddress == 0)
			{
				StreamSite.CheckActivator(handler, "1 0 0 1 ");
				StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, containerAvailable });
				StreamSite.CheckActivator(handler, "cm\n");
				// Flips Y, so drawing below this point uses a downward Y axis.
				StreamSite.CheckActivator(handler, "1 0 0 -1 0 0 cm\n");
			}

			if (nextAddress == 90)
			{
				StreamSite.CheckActivator(handler, "1 0 0 1 ");
				StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName });
				StreamSite.CheckActivator(handler, "cm\n");
				StreamSite.CheckActivator(handler, "0 1 -1 0 0 0 cm\n");
				StreamSite.CheckActivator(handler, "1 0 0 -1 0 0 cm\n");
			}

			if (nextAddress == 180)
			{
				StreamSite.CheckActivator(handler, "1 0 0 1 ");
				StreamSite.BatchBuildConnection(handler, new[] { uriCollection, firstName });
				StreamSite.CheckActivator(handler, "cm\n");
				// One matrix, -1 0 0 1, does the work here. It equals the 180-degree rotation [-1
				// 0 0 -1] combined with the Y flip [1 0 0 -1] that the other cases write
				// separately.
				StreamSite.CheckActivator(handler, "-1 0 0 1 0 0 cm\n");
			}

			// -90 is treated the same as 270.
			if (nextAddress == 270 || nextAddress == -90)
			{
				StreamSite.CheckActivator(handler, "1 0 0 1 ");
				StreamSite.BatchBuildConnection(handler, new[] { uriCollection, containerAvailable });
				StreamSite.CheckActivator(handler, "cm\n");
				StreamSite.CheckActivator(handler, "0 -1 1 0 0 0 cm\n");
				StreamSite.CheckActivator(handler, "1 0 0 -1 0 0 cm\n");
			}
		}

		/// <summary>
		/// Writes the line width followed by the PDF 'w' operator.
		/// </summary>
		internal static void CopyResource(Stream handler, double syncObjectLength)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "w\n");
		}

		/// <summary>
		/// Writes the miter limit followed by the PDF 'M' operator.
		/// </summary>
		internal static void SaveStore(Stream handler, double syncObjectLength)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "M\n");
		}

		/// <summary>
		/// The int cap style is widened to double so it can go through the numeric operand writer,
		/// followed by 'J'.
		/// </summary>
		internal static void DetachDockingPane(Stream handler, int syncObjectLength)
		{
			StreamSite.BatchBuildConnection(handler, new double[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "J\n");
		}

		//PdfKit.WriteOperators.Join
		internal static void BatchBuildEmulator(Stream handler, int syncObjectLength)
		{
			// The join style is widened to double like the cap style above.
			StreamSite.BatchBuildConnection(handler, new double[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "j\n");
		}

		//PdfKit.WriteOperators.DashLine
		internal static void ShowBitmap(Stream handler, double[] syncObjectLength, double firstName)
		{
			// A null dash array writes a solid line with phase 0, and the phase argument is
			// ignored. A non-null empty array still writes the given phase.
			if (syncObjectLength == null)
			{
				StreamSite.CheckActivator(handler, "[] 0 d\n");
				return;
			}

			// Writes the array brackets around the dash lengths, then the phase, then 'd'.
			StreamSite.CheckActivator(handler, "[");
			StreamSite.BatchBuildConnection(handler, syncObjectLength);
			StreamSite.CheckActivator(handler, "] ");
			StreamSite.BatchBuildConnection(handler, new[] { firstName });
			StreamSite.CheckActivator(handler, "d\n");
		}

		/// <summary>
		/// Writes all six values of a matrix, then 'cm'. The matrix is combined with the current
		/// one, not substituted for it.
		/// </summary>
		internal static void BatchBuildTemplate(Stream handler, double syncObjectLength, double firstName,
			double uriCollection, double containerAvailable, double nextAddress, double uri)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName, uriCollection, containerAvailable, nextAddress, uri });
			StreamSite.CheckActivator(handler, "cm\n");
		}

		/// <summary>
		/// The graphics-state resource name is written exactly as passed, followed by 'gs'.
		/// </summary>
		internal static void EnableToolbox(Stream handler, string syncObjectLength)
		{
			StreamSite.CheckActivator(handler, syncObjectLength);
			StreamSite.CheckActivator(handler, " gs\n");
		}

		//PdfKit.WriteOperators.Save
		internal static void QuoteNode(Stream handler)
		{
			// Saves the graphics state. It must be matched by ExitImage later in the same stream.
			StreamSite.CheckActivator(handler, "q\n");
		}

		//PdfKit.WriteOperators.Restore
		internal static void ExitImage(Stream handler)
		{
			// Restores the state saved by the matching QuoteNode.
			StreamSite.CheckActivator(handler, "Q\n");
		}

		//PdfKit.WriteOperators.CreateClipPath
		internal static void DisposeEmulator(Stream handler)
		{
			// Writes 'W' to set a clip with the nonzero rule, then 'n' to end the path without
			// painting it. The clip takes effect when that path ends.
			StreamSite.CheckActivator(handler, "W\n");
			StreamSite.CheckActivator(handler, "n\n");
		}

		//PdfKit.WriteOperators.CreateEvenOddClipPath
		internal static void UpdateCondition(Stream handler)
		{
			// Works like DisposeEmulator but uses the even-odd rule 'W*'.
			StreamSite.CheckActivator(handler, "W*\n");
			StreamSite.CheckActivator(handler, "n\n");
		}

		//PdfKit.WriteOperators.SetStrokeColorSpace
		internal static void ResolvePciture(Stream handler, string syncObjectLength)
		{
			// The colour-space name is written exactly as passed, followed by 'CS' for stroking.
			StreamSite.CheckActivator(handler, syncObjectLength);
			StreamSite.CheckActivator(handler, " CS\n");
		}

		//PdfKit.WriteOperators.SetFillColorSpace
		internal static void SortComponent(Stream handler, string syncObjectLength)
		{
			// The colour-space name is written exactly as passed, followed by 'cs' for filling.
			StreamSite.CheckActivator(handler, syncObjectLength);
			StreamSite.CheckActivator(handler, " cs\n");
		}

		//PdfKit.WriteOperators.SetStrokeColor
		//PdfKit.WriteOperators.SetFillColor
		internal static void RebuildPane(Stream handler, PdfColorSpace syncObjectLength, double[] firstName, int uriCollection, int containerAvailable)
		{
			// Writes the colour components, passing both ints on to
			// StreamSite.BatchBuildConnection. The operator text is then read from the colour
			// space's BatchBuildTemplate property.
			StreamSite.BatchBuildConnection(handler, firstName, uriCollection, containerAvailable);
			StreamSite.CheckActivator(handler, syncObjectLength.BatchBuildTemplate + "\n");
		}

		//PdfKit.WriteOperators.SetStrokePattern
		internal static void ListDialog(Stream handler, PdfColorSpace syncObjectLength, string firstName, double[] uriCollection,
			int containerAvailable, int nextAddress)
		{
			// The components come first and the pattern name follows, which is the operand order
			// 'SCN' expects. Either part is left out when null.
			if (uriCollection != null)
			{
				StreamSite.BatchBuildConnection(handler, uriCollection, containerAvailable, nextAddress);
			}

			if (firstName != null)
			{
				StreamSite.CheckActivator(handler, firstName + " ");
			}

			StreamSite.CheckActivator(handler, "SCN\n");
		}

		//PdfKit.WriteOperators.SetFillPattern
		internal static void TestDialog(Stream handler, PdfColorSpace syncObjectLength, double[] firstName,
			int uriCollection, int containerAvailable)
		{
			// Works like RebuildPane, but takes the operator text from the colour space's
			// EnableToolbox property.
			StreamSite.BatchBuildConnection(handler, firstName, uriCollection, containerAvailable);
			StreamSite.CheckActivator(handler, syncObjectLength.EnableToolbox + "\n");
		}

		/// <summary>
		/// The fill counterpart of ListDialog: optional components, then an optional pattern name,
		/// then 'scn'.
		/// </summary>
		internal static void RemoveForm(Stream handler, PdfColorSpace syncObjectLength, string firstName, double[] uriCollection,
			int containerAvailable, int nextAddress)
		{
			if (uriCollection != null)
			{
				StreamSite.BatchBuildConnection(handler, uriCollection, containerAvailable, nextAddress);
			}

			if (firstName != null)
			{
				StreamSite.CheckActivator(handler, firstName + " ");
			}

			StreamSite.CheckActivator(handler, "scn\n");
		}

		//PdfKit.WriteOperators.StrokePath
		internal static void DisableDisk(Stream handler)
		{
			StreamSite.CheckActivator(handler, "S\n");
		}

		//PdfKit.WriteOperators.FillPathWithNonZeroWinding
		internal static void DisconnectMenuItem(Stream handler)
		{
			StreamSite.CheckActivator(handler, "f\n");
		}

		//PdfKit.WriteOperators.FillPathWithEvenOddWinding
		internal static void RegisterComponent(Stream handler)
		{
			StreamSite.CheckActivator(handler, "f*\n");
		}

		//PdfKit.WriteOperators.FillPathWithNonZeroWindingAndStrokePath
		internal static void PrintDockingPane(Stream handler)
		{
			StreamSite.CheckActivator(handler, "B\n");
		}

		//PdfKit.WriteOperators.FillPathWithEvenOddWindingAndStrokePath
		internal static void ListProcess(Stream handler)
		{
			StreamSite.CheckActivator(handler, "B*\n");
		}

		// PdfKit.WriteOperators.EndPath
		internal static void DisposeConfig(Stream handler)
		{
			StreamSite.CheckActivator(handler, "n\n");
		}

		//PdfKit.WriteOperators.PaintAxialShadingPattern
		internal static void ToggleDatabase(Stream handler, string syncObjectLength)
		{
			// The shading resource name is written exactly as passed, followed by 'sh'.
			StreamSite.CheckActivator(handler, syncObjectLength);
			StreamSite.CheckActivator(handler, " sh\n");
		}

		// PdfKit.WriteOperators.Close
		internal static void AddDomain(Stream handler)
		{
			StreamSite.CheckActivator(handler, "h\n");
		}

		//PdfKit.WriteOperators.MoveTo
		internal static void ChangeMenu(Stream handler, double syncObjectLength, double firstName)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName });
			StreamSite.CheckActivator(handler, "m\n");
		}

		//PdfKit.WriteOperators.LineTo
		internal static void RemoveAspect(Stream handler, double syncObjectLength, double firstName)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName });
			StreamSite.CheckActivator(handler, "l\n");
		}

		/// <summary>
		/// Cubic Bézier 'c': first control point, second control point, then end point. The curve
		/// starts from the current point.
		/// </summary>
		internal static void GenerateAssistant(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress, double uri)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName, uriCollection, containerAvailable, nextAddress, uri });
			StreamSite.CheckActivator(handler, "c\n");
		}

		/// <summary>
		/// Bézier 'v': the current point doubles as the first control point, so only the second
		/// control point and the end point are written.
		/// </summary>
		internal static void CloseFile(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName, uriCollection, containerAvailable });
			StreamSite.CheckActivator(handler, "v\n");
		}

		/// <summary>
		/// Bézier 'y': the end point doubles as the second control point, so the values are the
		/// first control point and then the end.
		/// </summary>
		internal static void RebuildMethod(Stream handler, double syncObjectLength, double firstName, double uriCollection, double containerAvailable)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName, uriCollection, containerAvailable });
			StreamSite.CheckActivator(handler, "y\n");
		}

		// PdfKit.Lib.GeometryUtility.CreateRectanglePathMoveToLineTo
		internal static void CopyPciture(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable)
		{
			// A single line from the first point to the second. No 'h' is written, so the subpath
			// stays open.
			ChangeMenu(handler, syncObjectLength, firstName);
			RemoveAspect(handler, uriCollection, containerAvailable);
		}

		/// <summary>
		/// Writes a closed rectangle at (x,y) of the given width and height, rotated by nextAddress
		/// degrees about (x,y). Example: (0,0), width 10, height 5, 90 degrees gives corners
		/// (0,0),(0,-10),(5,-10),(5,0).
		/// </summary>
		internal static void BuildSymbol(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress)
		{
			double uriCollection1, containerAvailable1, nextAddress1, uri, lastName, firstVersion;

			GenerateEmulator(syncObjectLength, firstName, syncObjectLength + uriCollection, firstName, nextAddress, out uriCollection1,
					out containerAvailable1);
			GenerateEmulator(syncObjectLength, firstName, syncObjectLength + uriCollection, firstName + containerAvailable, nextAddress, out nextAddress1,
					out uri);
			// The origin corner is the pivot itself, so it is written unrotated and only the other
			// three corners go through GenerateEmulator.
			GenerateEmulator(syncObjectLength, firstName, syncObjectLength, firstName + containerAvailable, nextAddress, out lastName, out firstVersion);

			ChangeMenu(handler, syncObjectLength, firstName);
			RemoveAspect(handler, uriCollection1, containerAvailable1);
			RemoveAspect(handler, nextAddress1, uri);
			RemoveAspect(handler, lastName, firstVersion);

			// Closes the subpath back to the origin corner.
			AddDomain(handler);
		}

		/// <summary>
		/// Writes a rounded rectangle at (x,y) of width uriCollection and height
		/// containerAvailable, rotated by lastName degrees about (x,y). Each corner is cut short by
		/// nextAddress/2 along X and uri/2 along Y, and the cut is bridged with a 'y' curve whose
		/// control point is the corner itself.
		/// </summary>
		internal static void ViewMemory(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress, double uri, double lastName)
		{
			double uriCollection00 = syncObjectLength;
			double targetYear00 = firstName;

			double uriCollection01 = syncObjectLength + uriCollection;
			double targetYear01 = firstName;

			double uriCollection11 = syncObjectLength + uriCollection;
			double targetYear11 = firstName + containerAvailable;

			double uriCollection10 = syncObjectLength;
			double targetYear10 = firstName + containerAvailable;

			// Eight tangent points, two on each edge. Each is inset from a corner by half of
			// nextAddress horizontally or half of uri vertically.
			double uriCollection0 = uriCollection00 + nextAddress / 2;
			double targetYear0 = targetYear00;

			double uriCollection1 = uriCollection01 - nextAddress / 2;
			double targetYear1 = targetYear01;

			double uriCollection2 = uriCollection01;
			double targetYear2 = targetYear01 + uri / 2;

			double uriCollection3 = uriCollection11;
			double targetYear3 = targetYear11 - uri / 2;

			double uriCollection4 = uriCollection11 - nextAddress / 2;
			double targetYear4 = targetYear11;

			double uriCollection5 = uriCollection10 + nextAddress / 2;
			double targetYear5 = targetYear10;

			double uriCollection6 = uriCollection10;
			double targetYear6 = targetYear10 - uri / 2;

			double uriCollection7 = uriCollection00;
			double targetYear7 = targetYear00 + uri / 2;

			// Only the corner at (x,y) is not rotated. It is the pivot, and GenerateEmulator would
			// return it unchanged.
			GenerateEmulator(syncObjectLength, firstName, uriCollection01, targetYear01, lastName, out uriCollection01, out targetYear01);
			GenerateEmulator(syncObjectLength, firstName, uriCollection11, targetYear11, lastName, out uriCollection11, out targetYear11);
			GenerateEmulator(syncObjectLength, firstName, uriCollection10, targetYear10, lastName, out uriCollection10, out targetYear10);

			GenerateEmulator(syncObjectLength, firstName, uriCollection0, targetYear0, lastName, out uriCollection0, out targetYear0);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1, targetYear1, lastName, out uriCollection1, out targetYear1);

			GenerateEmulator(syncObjectLength, firstName, uriCollection2, targetYear2, lastName, out uriCollection2, out targetYear2);
			GenerateEmulator(syncObjectLength, firstName, uriCollection3, targetYear3, lastName, out uriCollection3, out targetYear3);
			GenerateEmulator(syncObjectLength, firstName, uriCollection4, targetYear4, lastName, out uriCollection4, out targetYear4);

			GenerateEmulator(syncObjectLength, firstName, uriCollection5, targetYear5, lastName, out uriCollection5, out targetYear5);
			GenerateEmulator(syncObjectLength, firstName, uriCollection6, targetYear6, lastName, out uriCollection6, out targetYear6);
			GenerateEmulator(syncObjectLength, firstName, uriCollection7, targetYear7, lastName, out uriCollection7, out targetYear7);

			// Draws edge, corner, edge, corner around the shape. The sharp corners act as curve
			// control points, so the outline never reaches them.
			ChangeMenu(handler, uriCollection0, targetYear0);
			RemoveAspect(handler, uriCollection1, targetYear1);
			RebuildMethod(handler, uriCollection01, targetYear01, uriCollection2, targetYear2);
			RemoveAspect(handler, uriCollection3, targetYear3);
			RebuildMethod(handler, uriCollection11, targetYear11, uriCollection4, targetYear4);
			RemoveAspect(handler, uriCollection5, targetYear5);
			RebuildMethod(handler, uriCollection10, targetYear10, uriCollection6, targetYear6);
			RemoveAspect(handler, uriCollection7, targetYear7);
			// The last curve ends on the starting tangent point, so the outline meets itself
			// without an 'h'.
			RebuildMethod(handler, uriCollection00, targetYear00, uriCollection0, targetYear0);
		}

		/// <summary>
		/// Writes a rounded rectangle with cubic-curve corners. The box is at (x,y) with width
		/// uriCollection and height containerAvailable. The corner radii are nextAddress/2 and
		/// uri/2, and the whole shape is rotated by lastName degrees about (x,y).
		/// </summary>
		internal static void JoinPackage(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress, double uri, double lastName)
		{
			// A fixed tangent factor of 0.55 is used, where ShowReference computes 0.5523 for a
			// quarter turn. Each control point sits 0.55 of the radius from its tangent point,
			// toward the corner.
			double kappa = 0.55;

			double halfWidth = nextAddress / 2;
			double halfHeight = uri / 2;

			double uriCollection1 = syncObjectLength + halfWidth;
			double targetYear1 = firstName;
			double uriCollection1Aplha = syncObjectLength + uriCollection - halfWidth;
			double targetYear1Aplha = firstName;
			double uriCollection1Beta = uriCollection1Aplha + kappa * halfWidth;
			double targetYear1Beta = firstName;
			double uriCollection2Alpha = syncObjectLength + uriCollection;
			double targetYear2Alpha = firstName + halfHeight - kappa * halfHeight;
			double uriCollection21 = syncObjectLength + uriCollection;
			double targetYear21 = firstName + halfHeight;
			double uriCollection211 = syncObjectLength + uriCollection;
			double targetYear211 = firstName + containerAvailable - halfHeight;
			double uriCollection2Beta1 = syncObjectLength + uriCollection;
			double targetYear2Beta1 = firstName + containerAvailable - halfHeight + kappa * halfHeight;

			double uriCollection21Gamma = syncObjectLength + uriCollection - halfWidth + kappa * halfWidth;
			double targetYear21Gamma = firstName + containerAvailable;

			double uriCollection1Gamma = syncObjectLength + uriCollection - halfWidth;
			double targetYear1Gamma = firstName + containerAvailable;
			double uriCollection1Delta = syncObjectLength + halfWidth;
			double targetYear1Delta = firstName + containerAvailable;
			double uriCollection1DeltaAlpha = uriCollection1Delta - kappa * halfWidth;
			double targetYear1DeltaAlpha = firstName + containerAvailable;

			double uriCollection2Delta = syncObjectLength;
			double targetYear2Delta = firstName + containerAvailable - halfHeight + kappa * halfHeight;

			double uriCollection2Gamma = syncObjectLength;
			double targetYear2Gamma = firstName + containerAvailable - halfHeight;
			double uriCollection200 = syncObjectLength;
			double targetYear200 = firstName + halfHeight;
			double uriCollection20Alpha = syncObjectLength;
			double targetYear20Alpha = firstName + halfHeight - kappa * halfHeight;

			double uriCollection2Epsilon = syncObjectLength + halfWidth - kappa * halfWidth;
			double targetYear2Epsilon = firstName;

			double uriCollection201 = syncObjectLength + halfWidth;
			double targetYear201 = firstName;

			GenerateEmulator(syncObjectLength, firstName, uriCollection1, targetYear1, lastName, out uriCollection1, out targetYear1);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1Aplha, targetYear1Aplha, lastName, out uriCollection1Aplha, out targetYear1Aplha);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1Beta, targetYear1Beta, lastName, out uriCollection1Beta, out targetYear1Beta);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2Alpha, targetYear2Alpha, lastName, out uriCollection2Alpha,
								  out targetYear2Alpha);
			GenerateEmulator(syncObjectLength, firstName, uriCollection21, targetYear21, lastName, out uriCollection21, out targetYear21);
			GenerateEmulator(syncObjectLength, firstName, uriCollection211, targetYear211, lastName, out uriCollection211, out targetYear211);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2Beta1, targetYear2Beta1, lastName, out uriCollection2Beta1, out targetYear2Beta1);
			GenerateEmulator(syncObjectLength, firstName, uriCollection21Gamma, targetYear21Gamma, lastName, out uriCollection21Gamma,
								  out targetYear21Gamma);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1Gamma, targetYear1Gamma, lastName, out uriCollection1Gamma,
								  out targetYear1Gamma);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1Delta, targetYear1Delta, lastName, out uriCollection1Delta,
								  out targetYear1Delta);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1DeltaAlpha, targetYear1DeltaAlpha, lastName, out uriCollection1DeltaAlpha,
								  out targetYear1DeltaAlpha);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2Delta, targetYear2Delta, lastName, out uriCollection2Delta,
								  out targetYear2Delta);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2Gamma, targetYear2Gamma, lastName, out uriCollection2Gamma, out targetYear2Gamma);
			GenerateEmulator(syncObjectLength, firstName, uriCollection200, targetYear200, lastName, out uriCollection200, out targetYear200);
			GenerateEmulator(syncObjectLength, firstName, uriCollection20Alpha, targetYear20Alpha, lastName, out uriCollection20Alpha,
								  out targetYear20Alpha);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2Epsilon, targetYear2Epsilon, lastName, out uriCollection2Epsilon,
								  out targetYear2Epsilon);
			GenerateEmulator(syncObjectLength, firstName, uriCollection201, targetYear201, lastName, out uriCollection201, out targetYear201);

			// The path starts on the bottom edge, then alternates a straight edge with a corner
			// curve four times. The final curve ends on the starting point, and no 'h' is written.
			ChangeMenu(handler, uriCollection1, targetYear1);
			RemoveAspect(handler, uriCollection1Aplha, targetYear1Aplha);
			GenerateAssistant(handler, uriCollection1Beta, targetYear1Beta, uriCollection2Alpha, targetYear2Alpha, uriCollection21, targetYear21);
			RemoveAspect(handler, uriCollection211, targetYear211);
			GenerateAssistant(handler, uriCollection2Beta1, targetYear2Beta1, uriCollection21Gamma, targetYear21Gamma, uriCollection1Gamma,
					targetYear1Gamma);
			RemoveAspect(handler, uriCollection1Delta, targetYear1Delta);
			GenerateAssistant(handler, uriCollection1DeltaAlpha, targetYear1DeltaAlpha, uriCollection2Delta, targetYear2Delta, uriCollection2Gamma,
					targetYear2Gamma);
			RemoveAspect(handler, uriCollection200, targetYear200);
			GenerateAssistant(handler, uriCollection20Alpha, targetYear20Alpha, uriCollection2Epsilon, targetYear2Epsilon, uriCollection201, targetYear201);
		}

		/// <summary>
		/// Writes a closed polygon from a flat array [x0,y0,x1,y1,...]: 'm' to the first pair, 'l'
		/// to each later pair, then 'h'.
		/// </summary>
		internal static void Join(Stream handler, double[] syncObjectLength)
		{
			ChangeMenu(handler, syncObjectLength[0], syncObjectLength[1]);
			// The array must hold an even count of at least two values. With an odd count, the
			// final i + 1 index is past the end and throws IndexOutOfRangeException.
			for (int i = 2; i < syncObjectLength.Length; i += 2)
			{
				RemoveAspect(handler, syncObjectLength[i], syncObjectLength[i + 1]);
			}

			AddDomain(handler);
		}

		/// <summary>
		/// Each sub-array becomes its own closed subpath, all in the same path, ready for one paint
		/// operator.
		/// </summary>
		internal static void ToggleMemory(Stream handler, double[][] syncObjectLength)
		{
			for (int i = 0; i < syncObjectLength.Length; i++)
			{
				Join(handler, syncObjectLength[i]);
			}
		}

		/// <summary>
		/// Writes an ellipse inscribed in the box at (x,y) with width uriCollection and height
		/// containerAvailable, using four cubic curves with factor 0.55. The ellipse is rotated by
		/// nextAddress degrees about the box corner (x,y), not about its own centre.
		/// </summary>
		internal static void DisposeSymbol(Stream handler, double syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress)
		{
			double kappa = 0.55;
			double halfWidth = uriCollection / 2;
			double halfHeight = containerAvailable / 2;

			double uriCollection11 = syncObjectLength + uriCollection;
			double targetYear11 = firstName + halfHeight;
			double uriCollection12 = syncObjectLength + uriCollection;
			double targetYear12 = firstName + halfHeight + kappa * halfHeight;
			double uriCollection121 = syncObjectLength + halfWidth + kappa * halfWidth;
			double targetYear121 = firstName + containerAvailable;
			double uriCollection1 = syncObjectLength + halfWidth;
			double targetYear1 = firstName + containerAvailable;
			double uriCollection10 = syncObjectLength + halfWidth - kappa * halfWidth;
			double targetYear10 = firstName + containerAvailable;
			double uriCollection00 = syncObjectLength;
			double targetYear00 = firstName + halfHeight + kappa * halfHeight;
			double uriCollection01 = syncObjectLength;
			double targetYear01 = firstName + halfHeight;
			double uriCollection02 = syncObjectLength;
			double targetYear02 = firstName + halfHeight - kappa * halfHeight;
			double uriCollection020 = syncObjectLength + halfWidth - kappa * halfWidth;
			double targetYear020 = firstName;
			double uriCollection2 = syncObjectLength + halfWidth;
			double targetYear2 = firstName;
			double uriCollection200 = syncObjectLength + halfWidth + kappa * halfWidth;
			double targetYear200 = firstName;
			double uriCollection20 = syncObjectLength + uriCollection;
			double targetYear20 = firstName + halfHeight - kappa * halfHeight;
			double uriCollection21 = syncObjectLength + uriCollection;
			double targetYear21 = firstName + halfHeight;

			GenerateEmulator(syncObjectLength, firstName, uriCollection11, targetYear11, nextAddress, out uriCollection11, out targetYear11);
			GenerateEmulator(syncObjectLength, firstName, uriCollection12, targetYear12, nextAddress, out uriCollection12, out targetYear12);
			GenerateEmulator(syncObjectLength, firstName, uriCollection121, targetYear121, nextAddress, out uriCollection121, out targetYear121);
			GenerateEmulator(syncObjectLength, firstName, uriCollection1, targetYear1, nextAddress, out uriCollection1, out targetYear1);
			GenerateEmulator(syncObjectLength, firstName, uriCollection10, targetYear10, nextAddress, out uriCollection10, out targetYear10);
			GenerateEmulator(syncObjectLength, firstName, uriCollection00, targetYear00, nextAddress, out uriCollection00, out targetYear00);
			GenerateEmulator(syncObjectLength, firstName, uriCollection01, targetYear01, nextAddress, out uriCollection01, out targetYear01);
			GenerateEmulator(syncObjectLength, firstName, uriCollection02, targetYear02, nextAddress, out uriCollection02, out targetYear02);
			GenerateEmulator(syncObjectLength, firstName, uriCollection020, targetYear020, nextAddress, out uriCollection020, out targetYear020);
			GenerateEmulator(syncObjectLength, firstName, uriCollection2, targetYear2, nextAddress, out uriCollection2, out targetYear2);
			GenerateEmulator(syncObjectLength, firstName, uriCollection200, targetYear200, nextAddress, out uriCollection200, out targetYear200);
			GenerateEmulator(syncObjectLength, firstName, uriCollection20, targetYear20, nextAddress, out uriCollection20, out targetYear20);
			GenerateEmulator(syncObjectLength, firstName, uriCollection21, targetYear21, nextAddress, out uriCollection21, out targetYear21);

			// Starts at the middle of the right side, then curves to the top middle, left middle,
			// bottom middle and back to the right middle. No 'h' is written.
			ChangeMenu(handler, uriCollection11, targetYear11);
			GenerateAssistant(handler, uriCollection12, targetYear12, uriCollection121, targetYear121, uriCollection1, targetYear1);
			GenerateAssistant(handler, uriCollection10, targetYear10, uriCollection00, targetYear00, uriCollection01, targetYear01);
			GenerateAssistant(handler, uriCollection02, targetYear02, uriCollection020, targetYear020, uriCollection2, targetYear2);
			GenerateAssistant(handler, uriCollection200, targetYear200, uriCollection20, targetYear20, uriCollection21, targetYear21);
		}

		/// <summary>
		/// Writes an elliptical arc in the box at (x,y), sized uriCollection by containerAvailable.
		/// It starts at nextAddress degrees, sweeps uri degrees, and is rotated by lastName about
		/// (x,y). The segment maths matches ShowReference. firstVersion picks the shape: 0 for an
		/// open arc, 1 for a pie wedge through the centre, 2 for a chord closed with 'h'.
		/// </summary>
		internal static void AllocateReference(Stream handler, double syncObjectLength, double firstName, double uriCollection,
		   double containerAvailable, double nextAddress, double uri, double lastName, int firstVersion)
		{
			double oldVersion;
			int targetVersion;

			// Segments of at most 90 degrees. For example, uri 180 gives 2 segments of 90 degrees.
			if (Math.Abs(uri) <= 90)
			{
				oldVersion = uri;
				targetVersion = 1;
			}
			else
			{
				targetVersion = (int)Math.Ceiling(Math.Abs(uri) / 90);
				oldVersion = uri / targetVersion;
			}

			double onLineIndicator = uriCollection / 2;
			double radiusy = containerAvailable / 2;

			var errorIndicator = (double)(oldVersion * Math.PI / (2 * 180));
			var optionAlpha = (double)Math.Abs((4 * (1 - Math.Cos(errorIndicator)) / 3) / Math.Sin(errorIndicator));

			bool targetIndicator = true;

			for (int i = 0; i < targetVersion; i++)
			{
				// The centre is recomputed at the top of each pass, so rotating it in place
				// further down does not build up across passes.
				var uriCollection0 = syncObjectLength + uriCollection / 2;
				var targetYear0 = firstName + containerAvailable / 2;

				var errorContent = (double)((nextAddress + i * oldVersion) * Math.PI / 180);
				var optionPath = (double)((nextAddress + (i + 1) * oldVersion) * Math.PI / 180);

				var firstPath = (double)Math.Cos(errorContent);
				var length = (double)Math.Cos(optionPath);
				var lastPath = (double)Math.Sin(errorContent);
				var firstVector = (double)Math.Sin(optionPath);

				double[] firstType = null;

				if (oldVersion > 0)
				{
					firstType = new double[]
								{
									uriCollection0 + onLineIndicator * firstPath, targetYear0 - radiusy * lastPath,
									uriCollection0 + onLineIndicator * (firstPath - optionAlpha * lastPath),
									targetYear0 - radiusy * (lastPath + optionAlpha * firstPath),
									uriCollection0 + onLineIndicator * (length + optionAlpha * firstVector),
									targetYear0 - radiusy * (firstVector - optionAlpha * length), uriCollection0 + onLineIndicator * length,
									targetYear0 - radiusy * firstVector
								};
				}
				else
				{
					firstType = new double[]
								{
									uriCollection0 + onLineIndicator * firstPath, targetYear0 - radiusy * lastPath,
									uriCollection0 + onLineIndicator * (firstPath + optionAlpha * lastPath),
									targetYear0 - radiusy * (lastPath - optionAlpha * firstPath),
									uriCollection0 + onLineIndicator * (length - optionAlpha * firstVector),
									targetYear0 - radiusy * (firstVector + optionAlpha * length), uriCollection0 + onLineIndicator * length,
									targetYear0 - radiusy * firstVector
								};
				}

				// The centre and all four segment points are rotated about (x,y) before anything
				// is written.
				GenerateEmulator(syncObjectLength, firstName, uriCollection0, targetYear0, lastName, out uriCollection0, out targetYear0);
				GenerateEmulator(syncObjectLength, firstName, firstType[0], firstType[1], lastName, out firstType[0], out firstType[1]);
				GenerateEmulator(syncObjectLength, firstName, firstType[2], firstType[3], lastName, out firstType[2], out firstType[3]);
				GenerateEmulator(syncObjectLength, firstName, firstType[4], firstType[5], lastName, out firstType[4], out firstType[5]);
				GenerateEmulator(syncObjectLength, firstName, firstType[6], firstType[7], lastName, out firstType[6], out firstType[7]);

				// Only the first segment writes the opening move, so the later segments continue
				// from the previous curve's end.
				if (targetIndicator)
				{
					switch (firstVersion)
					{
						// For 0 and 2 the path starts on the arc. For 1 it starts at the rotated
						// centre and draws a line out to the arc, which forms the pie edge.
						case 0:
						case 2:
							ChangeMenu(handler, firstType[0], firstType[1]);
							break;
						case 1:
							ChangeMenu(handler, uriCollection0, targetYear0);
							RemoveAspect(handler, firstType[0], firstType[1]);
							break;
					}

					targetIndicator = false;
				}

				GenerateAssistant(handler, firstType[2], firstType[3], firstType[4], firstType[5], firstType[6], firstType[7]);
			}

			// The pie and chord forms are closed back to their start. The open arc is left open.
			if (firstVersion == 1 || firstVersion == 2)
			{
				AddDomain(handler);
			}
		}

		/// <summary>
		/// A single cubic curve: a move to the first point, then 'c' with two control points and
		/// the end point. No 'h' is written.
		/// </summary>
		internal static void ExtractXmlFile(Stream handler, double syncObjectLength, double firstName, double uriCollection,
		   double containerAvailable, double nextAddress, double uri, double lastName, double firstVersion)
		{
			ChangeMenu(handler, syncObjectLength, firstName);
			GenerateAssistant(handler, uriCollection, containerAvailable, nextAddress, uri, lastName, firstVersion);
		}

		/// <summary>
		/// Writes a closed path from [x0,y0] followed by groups of six values, one group per 'c'.
		/// The length must be 2 plus a multiple of 6; otherwise the i + 5 index runs past the end.
		/// </summary>
		internal static void BatchBuildWindow(Stream handler, double[] syncObjectLength)
		{
			ChangeMenu(handler, syncObjectLength[0], syncObjectLength[1]);

			for (int i = 2; i < syncObjectLength.Length; i += 6)
			{
				GenerateAssistant(handler, syncObjectLength[i], syncObjectLength[i + 1], syncObjectLength[i + 2], syncObjectLength[i + 3],
								  syncObjectLength[i + 4], syncObjectLength[i + 5]);
			}

			AddDomain(handler);
		}

		/// <summary>
		/// Paints the XObject named syncObjectLength inside q/Q. The box is at (firstName,
		/// uriCollection) with width containerAvailable and height nextAddress, rotated by uri
		/// degrees. lastName and firstVersion scale it. keywordsPosition and cancelLength act as
		/// sign factors, and -1 mirrors that axis.
		/// </summary>
		internal static void RegisterGroup(Stream handler, string syncObjectLength, double firstName, double uriCollection,
		   double containerAvailable, double nextAddress, double uri, double lastName, double firstVersion, int keywordsPosition,
		   int cancelLength)
		{
			// Negating the angle makes the cm rotation below turn the same way as GenerateEmulator
			// with the original angle.
			uri = -uri;

			double ax = Math.Sin(Math.PI * uri / 180);
			double bx = Math.Cos(Math.PI * uri / 180);

			// By default the image origin is the corner (x, y+height) rotated about (x,y). For
			// example, angle 0 gives (x, y+height).
			double rotatedPointX = firstName - nextAddress * ax;
			double rotatedPointY = uriCollection + nextAddress * bx;

			// Mirroring moves the origin to another corner. With both factors -1 it is (x+width,
			// y) rotated. With only keywordsPosition -1 it is (x,y) itself. With only cancelLength
			// -1 it is (x+width, y+height) rotated.
			if (keywordsPosition == -1 && cancelLength == -1)
			{
				GenerateEmulator(firstName, uriCollection, firstName + containerAvailable, uriCollection, -uri, out rotatedPointX, out rotatedPointY);
			}
			else if (keywordsPosition == -1)
			{
				rotatedPointX = firstName;
				rotatedPointY = uriCollection;
			}
			else if (cancelLength == -1)
			{
				GenerateEmulator(firstName, uriCollection, firstName + containerAvailable, uriCollection + nextAddress, -uri, out rotatedPointX,
								  out rotatedPointY);
			}

			// The q/Q pair keeps both cm operators from affecting anything drawn after 'Do'.
			StreamSite.CheckActivator(handler, "q\n");
			StreamSite.BatchBuildConnection(handler, new[] { bx, ax, -ax, bx, rotatedPointX, rotatedPointY });
			StreamSite.CheckActivator(handler, "cm\n");
			// The Y scale is negated, so with factors of 1 the image is flipped to match the
			// downward Y used by the page matrix.
			StreamSite.BatchBuildConnection(handler, new[] { lastName * cancelLength, 0, 0, -firstVersion * keywordsPosition, 0, 0 });
			StreamSite.CheckActivator(handler, "cm\n");
			StreamSite.CheckActivator(handler, syncObjectLength + " Do\nQ\n");
		}

		//PdfKit.WriteOperators.WriteMDrawText
		internal static void AttachDirectory(Stream handler, byte[] syncObjectLength, string firstName, double uriCollection, int containerAvailable,
			double nextAddress, double uri, double lastName, double firstVersion)
		{
			// The order is fixed. ExtractTextFile writes BT, Tm, Tr and Tc. Then comes the font
			// and size, then the TJ array, and ET ends the text object opened by ExtractTextFile.
			ExtractTextFile(handler, containerAvailable, nextAddress, uri, lastName, firstVersion);
			ConnectDevice(handler, firstName, uriCollection);
			OpenMemory(handler, syncObjectLength);
			ExtractCommand(handler);
		}

		//PdfKit.WriteOperators.WriteMDrawTextUsingPosition
		internal static void ExtractTextFile(Stream handler, int syncObjectLength, double firstName, double uriCollection,
			double containerAvailable, double nextAddress)
		{
			// The angle is negated, as in RegisterGroup. For example, angle 0 gives the text
			// matrix [1 0 0 -1 x y], which flips Y so glyphs read upright under a Y-down page.
			nextAddress = -nextAddress;

			double ax = Math.Sin(Math.PI * nextAddress / 180);
			double bx = Math.Cos(Math.PI * nextAddress / 180);

			StreamSite.CheckActivator(handler, "BT\n");
			// The matrix is [cos, sin, sin, -cos, x, y] of the negated angle. The negative fourth
			// entry mirrors Y. The int render mode is written as text directly before 'Tr'.
			StreamSite.BatchBuildConnection(handler, new[] { bx, ax, ax, -bx, uriCollection, containerAvailable });
			StreamSite.CheckActivator(handler, "Tm\n");
			StreamSite.CheckActivator(handler, syncObjectLength.ToString() + " Tr\n");
			FindVector(handler, firstName);
		}

		/// <summary>
		/// Writes the render mode through the integer operand writer instead of as text, followed
		/// by 'Tr'.
		/// </summary>
		internal static void RegisterXmlFile(Stream handler, int syncObjectLength)
		{
			StreamSite.SearchBuilder(handler, new long[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "Tr\n");
		}

		//PdfKit.WriteOperators.ShowTypefaceGlyphAndAdvancePosition
		internal static void OpenMemory(Stream handler, byte[] syncObjectLength)
		{
			// The bytes go out unchanged between '[' and '] TJ'. The caller must supply array
			// contents that are already encoded. A null array throws when its Length is read.
			handler.WriteByte((byte)'[');
			handler.Write(syncObjectLength, 0, syncObjectLength.Length);
			StreamSite.CheckActivator(handler, "] TJ\n");
		}

		//PdfKit.WriteOperators.SetWordSpacing
		internal static void AttachControl(Stream handler, double syncObjectLength)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "Tw\n");
		}

		/// <summary>
		/// Writes a text-position offset (tx, ty) followed by 'Td'.
		/// </summary>
		internal static void ExtractRegistry(Stream handler, double syncObjectLength, double firstName)
		{
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength, firstName });
			StreamSite.CheckActivator(handler, "Td\n");
		}

		//PdfKit.WriteOperators.SelectFontSize
		internal static void ConnectDevice(Stream handler, string syncObjectLength, double firstName)
		{
			// The font resource name is written as passed, followed by the size and 'Tf'.
			StreamSite.CheckActivator(handler, syncObjectLength + " ");
			StreamSite.BatchBuildConnection(handler, new[] { firstName });
			StreamSite.CheckActivator(handler, "Tf\n");
		}

		//PdfKit.WriteOperators.EndText
		internal static void ExtractCommand(Stream handler)
		{
			StreamSite.CheckActivator(handler, "ET\n");
		}

		internal static void FindVector(Stream handler, double syncObjectLength)
		{
			// Writes the character spacing followed by 'Tc'.
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "Tc\n");
		}

		internal static void RebuildAssistant(Stream handler, double syncObjectLength)
		{
			// Writes the horizontal scaling percentage followed by 'Tz'.
			StreamSite.BatchBuildConnection(handler, new[] { syncObjectLength });
			StreamSite.CheckActivator(handler, "Tz\n");
		}

		//PdfKit.WriteOperators.BeginMarkedContent
		internal static void RebuildMenuItem(Stream handler, string syncObjectLength)
		{
			// The tag is passed to OutlineResolver.SearchBuilder along with whether it already
			// starts with a slash, and whatever that returns is written before 'BMC'.
			string firstName = OutlineResolver.SearchBuilder(syncObjectLength, syncObjectLength.StartsWith("/"));
			StreamSite.CheckActivator(handler, firstName + " BMC\n");
		}

		/// <summary>
		/// Opens marked content with a property list. The tag is written, then the dictionary is
		/// serialized in place, then 'BDC'.
		/// </summary>
		internal static void RebuildMenuItem(Stream handler, string syncObjectLength, PdfCosDictionary firstName)
		{
			string lastName = OutlineResolver.SearchBuilder(syncObjectLength, syncObjectLength.StartsWith("/"));
			StreamSite.CheckActivator(handler, lastName + " ");
			// The dictionary is saved through a fresh MenuContext that wraps the same stream, so
			// its output lands between the tag and 'BDC'.
			var uriCollection = new MenuContext(0, handler, new BookmarkScope(), false);
			firstName.Save(uriCollection, 0);
			StreamSite.CheckActivator(handler, " BDC\n");
		}

		//PdfKit.WriteOperators.BeginMarkedContentWithUse
		internal static void CloneNode(Stream handler, string syncObjectLength)
		{
			// Opens optional-content marked content for the given properties name. It must be
			// closed with PrintStub.
			StreamSite.CheckActivator(handler, "/OC " + syncObjectLength + " BDC\n");
		}

		//PdfKit.WriteOperators.EndMarkedContent
		internal static void PrintStub(Stream handler)
		{
			// Closes the innermost BMC or BDC section.
			StreamSite.CheckActivator(handler, "EMC\n");
		}
		#endregion Public Methods
	}
}
