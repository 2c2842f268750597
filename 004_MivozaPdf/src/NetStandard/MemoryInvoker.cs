/*
 * Turns shapes, clipping regions and text runs into PDF content-stream operators and does the
 * plane geometry they need. The geometry helpers rotate points about a pivot, clip polygons to a
 * rectangle, build page-rotation matrices and split elliptical arcs into cubic Bézier segments.
 * The stream writers hand numeric operands to RegistryDictionary.DeployContext and operator text
 * to RegistryDictionary.HideStream, always operands first and operator last, as the PDF syntax
 * requires. The shape writers (rectangles, rounded rectangles, ellipses, arcs) compute their
 * corner and control points, rotate each one about the shape's (x, y) origin through
 * SaveReference, and then emit m/l/c/y path operators. Paired operators such as q/Q, BT/ET and BMC
 * or BDC with EMC are written by separate methods, so callers must balance them.
 */
using System;
using Mivoza.Pdf.Graphics;
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Stateless helper class. Every member except the constructor is static, so calls from
    /// different streams share nothing.
    /// </summary>
    internal class MemoryInvoker
    {
        /// <summary>
        /// Rotates the point (userDataSet, messageHeader) about the pivot (currentAddress,
        /// nextLine) by valuesInstance degrees and returns it in the two out values. The angle is
        /// measured with y pointing down, so the result equals a y-up rotation by the negated
        /// angle. For example, pivot (0,0), point (1,0) and angle 90 give r = 1 and theta = 0 + 90,
        /// so the result is (0, -1). The same variables may be passed as input and out, because
        /// both inputs are read before the outs are overwritten.
        /// </summary>
        internal static void SaveReference(double currentAddress, double nextLine, double userDataSet, 
            double messageHeader, double valuesInstance, out double syncObjectToken, out double activeLock)
        {
            syncObjectToken = userDataSet;
            activeLock = messageHeader;

            // r is the distance from the pivot, and it stays unchanged by the rotation.
            double r = Math.Sqrt((userDataSet - currentAddress) * (userDataSet - currentAddress) + (messageHeader - nextLine) * (messageHeader - nextLine));
            // The y difference is taken as pivot minus point, which flips the axis. The angle is
            // converted to degrees so that valuesInstance can be added directly.
            double theta = Math.Atan2(nextLine - messageHeader, userDataSet - currentAddress) * 180.0 / Math.PI;
            theta += valuesInstance;

            syncObjectToken = currentAddress + r * Math.Cos(theta * Math.PI / 180);
            // Subtracting the sine term undoes the y flip applied when theta was measured.
            activeLock = nextLine - r * Math.Sin(theta * Math.PI / 180);
        }

        /// <summary>
        /// Wraps the six matrix values in a PdfMatrix and returns whatever its RemoveAddin
        /// produces.
        /// </summary>
        internal static double LoadAction(double[] currentAddress)
        {
            var nextLine = new PdfMatrix(currentAddress);
            return nextLine.RemoveAddin();
        }

        /// <summary>
        /// Builds a six-value PDF matrix [a b c d e f] for a page rotation of 0, 90, 180 or 270.
        /// For 90 it maps (x, y) to (-y + box[3], x - box[0]), so the corner (box[0], box[3]) lands
        /// on the origin. Any other angle, including -90, returns null.
        /// </summary>
        internal static double[] DeleteQueue(double[] currentAddress, int nextLine)
        {
            double[] userDataSet = null;
            switch (nextLine)
            {
                case 0:
                    // Pure translation that moves (box[0], box[1]) to the origin.
                    userDataSet = new double[] { 1, 0, 0, 1, -currentAddress[0], -currentAddress[1] };
                    break;
                case 90:
                    userDataSet = new double[] { 0, 1, -1, 0, currentAddress[3], -currentAddress[0] };
                    break;
                case 180:
                    // Half turn: (x, y) becomes (box[2] - x, box[3] - y).
                    userDataSet = new double[] { -1, 0, 0, -1, currentAddress[2], currentAddress[3] };
                    break;
                case 270:
                    // Maps (x, y) to (y - box[1], box[2] - x), which sends the corner (box[2],
                    // box[1]) to the origin.
                    userDataSet = new double[] { 0, -1, 1, 0, -currentAddress[1], currentAddress[2] };
                    break;
            }

            return userDataSet;
        }

        /// <summary>
        /// True only when every point lies inside the rectangle, as judged by IsPointInRectangle.
        /// An empty array yields true. The &amp;&amp; stops calling IsPointInRectangle after the
        /// first point that fails.
        /// </summary>
        internal static bool HideStream(PdfStandardRectangle currentAddress, PdfPoint[] nextLine)
        {
            bool userDataSet = true;
            for (int messageHeader = 0; messageHeader < nextLine.Length; messageHeader++)
            {
                userDataSet = userDataSet && currentAddress.IsPointInRectangle(nextLine[messageHeader]);
            }

            return userDataSet;
        }

        /// <summary>
        /// True when the rectangle's MapPoints returns at least one point for the given points.
        /// </summary>
        internal static bool OpenPane(PdfStandardRectangle currentAddress, PdfPoint[] nextLine)
        {
            var userDataSet = currentAddress.MapPoints(nextLine);
            return userDataSet.Length != 0;
        }

        /// <summary>
        /// Clips a polygon to the axis-aligned box whose minimum corner is currentAddress[0] and
        /// maximum corner is currentAddress[1]. It uses four Sutherland–Hodgman passes in this
        /// order: y ≤ maxY, x ≤ maxX, y ≥ minY, x ≥ minX. Each pass consumes the previous pass's
        /// output. Once a pass returns an empty list, the later passes stay empty. The input array
        /// is copied into a new list, so it is not modified.
        /// </summary>
        internal static PdfPoint[] ExtractDomain(PdfPoint[] currentAddress, PdfPoint[] nextLine)
        {
            var userDataSet = DeployContext(currentAddress[1].Y, new System.Collections.Generic.List<PdfPoint>(nextLine));
            userDataSet = ShowControl(currentAddress[1].X, userDataSet);
            userDataSet = RemoveAddin(currentAddress[0].Y, userDataSet);
            userDataSet = AddMethod(currentAddress[0].X, userDataSet);
            return userDataSet.ToArray();
        }

        /// <summary>
        /// One clipping pass that keeps the part of a closed polygon with Y ≤ the limit. Each edge
        /// runs from the current vertex to the next one, and the last vertex wraps to the first. A
        /// vertex on or below the limit is kept. An edge that strictly crosses the limit adds its
        /// crossing point after the vertex. For example, with limit 5, the edge (0,0)→(10,10) keeps
        /// (0,0) and adds (5,5).
        /// </summary>
        private static System.Collections.Generic.List<PdfPoint> DeployContext(double currentAddress, System.Collections.Generic.List<PdfPoint> nextLine)
        {
            var userDataSet = new System.Collections.Generic.List<PdfPoint>();

            for (int messageHeader = 0; messageHeader < nextLine.Count; messageHeader++)
            {
                PdfPoint valuesInstance = nextLine[messageHeader];
                PdfPoint syncObjectToken = messageHeader == nextLine.Count - 1 ? nextLine[0] : nextLine[messageHeader + 1];

                // Uses a non-strict comparison, so a vertex lying exactly on the limit is kept
                // unchanged.
                if (valuesInstance.Y <= currentAddress)
                {
                    userDataSet.Add(valuesInstance);
                }

                // Both branches are empty on purpose. Only a strict crossing, in either direction,
                // falls through to add an intersection. Touching the line, or staying on one side,
                // skips to the next edge.
                if (valuesInstance.Y < currentAddress && syncObjectToken.Y > currentAddress)
                {
                }
                else if (valuesInstance.Y > currentAddress && syncObjectToken.Y < currentAddress)
                {
                }
                else
                {
                    continue;
                }

                // A vertical edge has no finite slope, so its crossing is built directly from its
                // X instead of going through ShowGroup. This avoids dividing by zero there.
                if (valuesInstance.X == syncObjectToken.X)
                {
                    userDataSet.Add(new PdfPoint(valuesInstance.X, currentAddress));
                    continue;
                }

                PdfPoint activeLock = DeleteSolution(currentAddress, valuesInstance, syncObjectToken);
                userDataSet.Add(activeLock);
            }

            return userDataSet;
        }

        /// <summary>
        /// Same clipping pass as DeployContext, but on the X axis. It keeps vertices with X ≤ the
        /// limit and adds crossings of the vertical line x = limit.
        /// </summary>
        private static System.Collections.Generic.List<PdfPoint> ShowControl(double currentAddress, System.Collections.Generic.List<PdfPoint> nextLine)
        {
            var userDataSet = new System.Collections.Generic.List<PdfPoint>();

            for (int messageHeader = 0; messageHeader < nextLine.Count; messageHeader++)
            {
                PdfPoint valuesInstance = nextLine[messageHeader];
                PdfPoint syncObjectToken = messageHeader == nextLine.Count - 1 ? nextLine[0] : nextLine[messageHeader + 1];

                if (valuesInstance.X <= currentAddress)
                {
                    userDataSet.Add(valuesInstance);
                }

                if (valuesInstance.X < currentAddress && syncObjectToken.X > currentAddress)
                {
                }
                else if (valuesInstance.X > currentAddress && syncObjectToken.X < currentAddress)
                {
                }
                else
                {
                    continue;
                }

                // A horizontal edge crosses x = limit at its own Y, so the crossing is taken
                // directly.
                if (valuesInstance.Y == syncObjectToken.Y)
                {
                    userDataSet.Add(new PdfPoint(currentAddress, valuesInstance.Y));
                    continue;
                }

                PdfPoint activeLock = DeployFunction(currentAddress, valuesInstance, syncObjectToken);
                userDataSet.Add(activeLock);
            }

            return userDataSet;
        }

        /// <summary>
        /// Mirror of DeployContext for the lower bound. It keeps vertices with Y ≥ the limit and
        /// adds crossings of y = limit.
        /// </summary>
        private static System.Collections.Generic.List<PdfPoint> RemoveAddin(double currentAddress, System.Collections.Generic.List<PdfPoint> nextLine)
        {
            var userDataSet = new System.Collections.Generic.List<PdfPoint>();

            for (int messageHeader = 0; messageHeader < nextLine.Count; messageHeader++)
            {
                PdfPoint valuesInstance = nextLine[messageHeader];
                PdfPoint syncObjectToken = messageHeader == nextLine.Count - 1 ? nextLine[0] : nextLine[messageHeader + 1];

                if (valuesInstance.Y >= currentAddress)
                {
                    userDataSet.Add(valuesInstance);
                }

                if (valuesInstance.Y > currentAddress && syncObjectToken.Y < currentAddress)
                {
                }
                else if (valuesInstance.Y < currentAddress && syncObjectToken.Y > currentAddress)
                {
                }
                else
                {
                    continue;
                }

                if (valuesInstance.X == syncObjectToken.X)
                {
                    userDataSet.Add(new PdfPoint(valuesInstance.X, currentAddress));
                    continue;
                }

                PdfPoint activeLock = DeleteSolution(currentAddress, valuesInstance, syncObjectToken);
                userDataSet.Add(activeLock);
            }

            return userDataSet;
        }

        /// <summary>
        /// Mirror of ShowControl for the lower bound. It keeps vertices with X ≥ the limit and adds
        /// crossings of x = limit.
        /// </summary>
        private static System.Collections.Generic.List<PdfPoint> AddMethod(double currentAddress, System.Collections.Generic.List<PdfPoint> nextLine)
        {
            var userDataSet = new System.Collections.Generic.List<PdfPoint>();

            for (int messageHeader = 0; messageHeader < nextLine.Count; messageHeader++)
            {
                PdfPoint valuesInstance = nextLine[messageHeader];
                PdfPoint syncObjectToken = messageHeader == nextLine.Count - 1 ? nextLine[0] : nextLine[messageHeader + 1];

                if (valuesInstance.X >= currentAddress)
                {
                    userDataSet.Add(valuesInstance);
                }

                if (valuesInstance.X < currentAddress && syncObjectToken.X > currentAddress)
                {
                }
                else if (valuesInstance.X > currentAddress && syncObjectToken.X < currentAddress)
                {
                }
                else
                {
                    continue;
                }

                if (valuesInstance.Y == syncObjectToken.Y)
                {
                    userDataSet.Add(new PdfPoint(currentAddress, valuesInstance.Y));
                    continue;
                }

                PdfPoint activeLock = DeployFunction(currentAddress, valuesInstance, syncObjectToken);
                userDataSet.Add(activeLock);
            }

            return userDataSet;
        }

        /// <summary>
        /// Crossing of the segment's line with the vertical line x = currentAddress, evaluated as y
        /// = k·x + b. Callers reach it only for edges that strictly cross that line, so the edge's
        /// two X values differ and the slope is finite.
        /// </summary>
        private static PdfPoint DeployFunction(double currentAddress, PdfPoint nextLine, PdfPoint userDataSet)
        {
            double k, messageHeader;
            ShowGroup(nextLine, userDataSet, out k, out messageHeader);

            return new PdfPoint
            {
                X = currentAddress,
                Y = k * currentAddress + messageHeader
            };
        }

        /// <summary>
        /// Crossing with the horizontal line y = currentAddress, solved as x = (y - b) / k. Callers
        /// handle vertical edges before this point, and a strictly crossing edge cannot be
        /// horizontal, so k is finite and non-zero.
        /// </summary>
        private static PdfPoint DeleteSolution(double currentAddress, PdfPoint nextLine, PdfPoint userDataSet)
        {
            double k, messageHeader;
            ShowGroup(nextLine, userDataSet, out k, out messageHeader);

            return new PdfPoint
            {
                X = (currentAddress - messageHeader) / k,
                Y = currentAddress
            };
        }

        /// <summary>
        /// Slope k = (y2 - y1)/(x2 - x1) and intercept b = (y1·x2 - y2·x1)/(x2 - x1) of the line
        /// through the two points. For (0,0) and (10,10) this gives k = 1 and b = 0. Equal X values
        /// would divide by zero, so callers keep those edges away from this method.
        /// </summary>
        private static void ShowGroup(PdfPoint currentAddress, PdfPoint nextLine, out double userDataSet, out double messageHeader)
        {
            userDataSet = (nextLine.Y - currentAddress.Y) / (nextLine.X - currentAddress.X);
            messageHeader = (currentAddress.Y * nextLine.X - nextLine.Y * currentAddress.X) / (nextLine.X - currentAddress.X);
        }

        /// <summary>
        /// Approximates an elliptical arc with cubic Bézier segments. Parameters are bounding-box
        /// x, y, width, height, start angle and sweep angle, in degrees. The result holds 8 values
        /// per segment: start point, first control point, second control point and end point. Each
        /// segment's end point equals the next segment's start point.
        /// </summary>
        internal static double[] ExtractPciture(double currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, double syncObjectToken)
        {
            double alpha;
            int iterationCount;
            // Caps each segment at 90°. A 200° sweep gives ceil(200/90) = 3 segments of 66.67°
            // each, while a sweep of 90 or less stays a single segment.
            if (Math.Abs(syncObjectToken) <= 90)
            {
                alpha = syncObjectToken;
                iterationCount = 1;
            }
            else
            {
                iterationCount = (int)Math.Ceiling(Math.Abs(syncObjectToken) / 90);
                // Dividing the signed sweep keeps the direction, so a negative sweep yields
                // negative equal steps.
                alpha = syncObjectToken / iterationCount;
            }

            double[] userDataSet1 = new double[iterationCount * 8];

            double xAxisRadius = userDataSet / 2;
            double yAxisRadius = messageHeader / 2;
            // Half the segment angle, in radians (degrees·π/360).
            double alphaRotation = (alpha) * Math.PI / 360;
            // Control-point distance factor 4/3·(1 - cos(a/2))/sin(a/2) for a unit circle. For a
            // 90° segment this is about 0.5523. Abs keeps it positive, and the sign branch below
            // sets the tangent direction instead.
            double nConstant = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(alphaRotation)) / Math.Sin(alphaRotation));

            for (int valuesInstance1 = 0; valuesInstance1 < iterationCount; valuesInstance1++)
            {
                double ellipseCenterX = currentAddress + userDataSet / 2;
                double ellipseCenterY = nextLine + messageHeader / 2;

                // The start and end angles of segment i are offset from the start angle by i and
                // i+1 steps.
                double deg1 = (valuesInstance + valuesInstance1 * alpha) * Math.PI / 180;
                double deg2 = (valuesInstance + (valuesInstance1 + 1) * alpha) * Math.PI / 180;

                double cosDeg1 = Math.Cos(deg1);
                double cosDeg2 = Math.Cos(deg2);
                double sinDeg1 = Math.Sin(deg1);
                double sinDeg2 = Math.Sin(deg2);

                // For a positive sweep the control points move along the tangent in the direction
                // of increasing angle. Y values are subtracted from the centre, so angles grow
                // counter-clockwise on a y-down page.
                if (alpha > 0)
                {
                    userDataSet1[valuesInstance1 * 8] = ellipseCenterX + xAxisRadius * cosDeg1;
                    userDataSet1[valuesInstance1 * 8 + 1] = ellipseCenterY - yAxisRadius * sinDeg1;

                    userDataSet1[valuesInstance1 * 8 + 2] = ellipseCenterX + xAxisRadius * (cosDeg1 - nConstant * sinDeg1);
                    userDataSet1[valuesInstance1 * 8 + 3] = ellipseCenterY - yAxisRadius * (sinDeg1 + nConstant * cosDeg1);

                    userDataSet1[valuesInstance1 * 8 + 4] = ellipseCenterX + xAxisRadius * (cosDeg2 + nConstant * sinDeg2);
                    userDataSet1[valuesInstance1 * 8 + 5] = ellipseCenterY - yAxisRadius * (sinDeg2 - nConstant * cosDeg2);

                    userDataSet1[valuesInstance1 * 8 + 6] = ellipseCenterX + xAxisRadius * cosDeg2;
                    userDataSet1[valuesInstance1 * 8 + 7] = ellipseCenterY - yAxisRadius * sinDeg2;
                }
                else
                {
                    userDataSet1[valuesInstance1 * 8] = ellipseCenterX + xAxisRadius * cosDeg1;
                    userDataSet1[valuesInstance1 * 8 + 1] = ellipseCenterY - yAxisRadius * sinDeg1;

                    userDataSet1[valuesInstance1 * 8 + 2] = ellipseCenterX + xAxisRadius * (cosDeg1 + nConstant * sinDeg1);
                    userDataSet1[valuesInstance1 * 8 + 3] = ellipseCenterY - yAxisRadius * (sinDeg1 - nConstant * cosDeg1);

                    userDataSet1[valuesInstance1 * 8 + 4] = ellipseCenterX + xAxisRadius * (cosDeg2 - nConstant * sinDeg2);
                    userDataSet1[valuesInstance1 * 8 + 5] = ellipseCenterY - yAxisRadius * (sinDeg2 + nConstant * cosDeg2);

                    userDataSet1[valuesInstance1 * 8 + 6] = ellipseCenterX + xAxisRadius * cosDeg2;
                    userDataSet1[valuesInstance1 * 8 + 7] = ellipseCenterY - yAxisRadius * sinDeg2;
                }
            }

            return userDataSet1;
        }

        /// <summary>
        /// Writes the cm operators that set up a rotated page. Each case translates to a chosen
        /// corner of the box and then applies the rotation matrix. For 0, 90 and 270 it then flips
        /// the y axis with 1 0 0 -1. For 180 a single -1 0 0 1 matrix combines the half turn with
        /// the flip. A rotation of -90 is treated like 270, and any other value writes nothing.
        /// </summary>
        internal static void AddDockingPane(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, int syncObjectToken)
        {

            if (syncObjectToken == 0)
            {
                // Translation matrix: the text supplies a, b, c and d, DeployContext appends e and
                // f, and the cm text completes the operator.
                RegistryDictionary.HideStream(currentAddress, "1 0 0 1 ");
                RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, valuesInstance });
                RegistryDictionary.HideStream(currentAddress, "cm\n");
                RegistryDictionary.HideStream(currentAddress, "1 0 0 -1 0 0 cm\n");
            }

            if (syncObjectToken == 90)
            {
                RegistryDictionary.HideStream(currentAddress, "1 0 0 1 ");
                RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet });
                RegistryDictionary.HideStream(currentAddress, "cm\n");
                RegistryDictionary.HideStream(currentAddress, "0 1 -1 0 0 0 cm\n");
                RegistryDictionary.HideStream(currentAddress, "1 0 0 -1 0 0 cm\n");
            }

            if (syncObjectToken == 180)
            {
                RegistryDictionary.HideStream(currentAddress, "1 0 0 1 ");
                RegistryDictionary.DeployContext(currentAddress, new double[] { messageHeader, userDataSet });
                RegistryDictionary.HideStream(currentAddress, "cm\n");
                RegistryDictionary.HideStream(currentAddress, "-1 0 0 1 0 0 cm\n");
            }

            if (syncObjectToken == 270 || syncObjectToken == -90)
            {
                RegistryDictionary.HideStream(currentAddress, "1 0 0 1 ");
                RegistryDictionary.DeployContext(currentAddress, new double[] { messageHeader, valuesInstance });
                RegistryDictionary.HideStream(currentAddress, "cm\n");
                RegistryDictionary.HideStream(currentAddress, "0 -1 1 0 0 0 cm\n");
                RegistryDictionary.HideStream(currentAddress, "1 0 0 -1 0 0 cm\n");
            }
        }

        /// <summary>
        /// Sets the stroke line width (w).
        /// </summary>
        internal static void ReplaceConfig(Stream currentAddress, double nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "w\n");
        }

        /// <summary>
        /// Sets the miter limit (M).
        /// </summary>
        internal static void IncreaseFile(Stream currentAddress, double nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "M\n");
        }

        /// <summary>
        /// Sets the line cap style (J) from an integer code.
        /// </summary>
        internal static void ChangeToolbar(Stream currentAddress, int nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "J\n");
        }

        /// <summary>
        /// Sets the line join style (j) from an integer code.
        /// </summary>
        internal static void NavigateAction(Stream currentAddress, int nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "j\n");
        }

        /// <summary>
        /// Sets the dash pattern (d) from a dash array and a phase. A null array writes the empty
        /// pattern with phase 0, which gives a solid line.
        /// </summary>
        internal static void OrderEmulator(Stream currentAddress, double[] nextLine, double userDataSet)
        {
            if (nextLine == null)
            {
                RegistryDictionary.HideStream(currentAddress, "[] 0 d\n");
                return;
            }

            RegistryDictionary.HideStream(currentAddress, "[");
            RegistryDictionary.DeployContext(currentAddress, nextLine);
            RegistryDictionary.HideStream(currentAddress, "] ");
            RegistryDictionary.DeployContext(currentAddress, new double[] { userDataSet });
            RegistryDictionary.HideStream(currentAddress, "d\n");
        }

        /// <summary>
        /// Concatenates the six given values onto the current transformation matrix (cm).
        /// </summary>
        internal static void SaveOutline(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, double syncObjectToken, double activeLock)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet, messageHeader, valuesInstance, syncObjectToken, activeLock });
            RegistryDictionary.HideStream(currentAddress, "cm\n");
        }

        /// <summary>
        /// Applies a named graphics-state resource (gs). The name is written as given, so it must
        /// already be in PDF name form.
        /// </summary>
        internal static void LoadDatabase(Stream currentAddress, string nextLine)
        {
            RegistryDictionary.HideStream(currentAddress, nextLine);
            RegistryDictionary.HideStream(currentAddress, " gs\n");
        }

        /// <summary>
        /// Saves the graphics state (q). Each call needs a matching BatchBuildComponent later in
        /// the same stream.
        /// </summary>
        internal static void FindPath(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "q\n");
        }

        /// <summary>
        /// Restores the graphics state saved by the last q (Q).
        /// </summary>
        internal static void BatchBuildComponent(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "Q\n");
        }

        /// <summary>
        /// Makes the current path a clip with the nonzero winding rule (W), then ends it without
        /// painting (n).
        /// </summary>
        internal static void OrderResource(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "W\nn\n");
        }

        /// <summary>
        /// Same as OrderResource, but uses the even-odd rule (W*).
        /// </summary>
        internal static void SearchSymbol(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "W*\nn\n");
        }

        /// <summary>
        /// Selects the stroking colour space (CS) by resource name.
        /// </summary>
        internal static void ListForm(Stream currentAddress, string nextLine)
        {
            RegistryDictionary.HideStream(currentAddress, nextLine);
            RegistryDictionary.HideStream(currentAddress, " CS\n");
        }

        /// <summary>
        /// Selects the non-stroking colour space (cs) by resource name.
        /// </summary>
        internal static void RebuildProcess(Stream currentAddress, string nextLine)
        {
            RegistryDictionary.HideStream(currentAddress, nextLine);
            RegistryDictionary.HideStream(currentAddress, " cs\n");
        }

        /// <summary>
        /// Writes the colour components through DeployContext with the two integer arguments. It
        /// then writes the colour space's OrderEmulator text on its own line as the operator.
        /// </summary>
        internal static void CopyAssembly(Stream currentAddress, PdfColorSpace nextLine, double[] userDataSet, int messageHeader, int valuesInstance)
        {
            RegistryDictionary.DeployContext(currentAddress, userDataSet, messageHeader, valuesInstance);
            RegistryDictionary.HideStream(currentAddress, nextLine.OrderEmulator + "\n");
        }

        /// <summary>
        /// Sets the stroking colour with SCN. The components are written only when the array is not
        /// null, and the pattern name only when the string is not null. This gives a
        /// components-only form, a name-only form, or both, with the components first.
        /// </summary>
        internal static void UpdateProject(Stream currentAddress, PdfColorSpace nextLine, string userDataSet, double[] messageHeader, int valuesInstance, int syncObjectToken)
        {
            if (messageHeader != null)
            {
                RegistryDictionary.DeployContext(currentAddress, messageHeader, valuesInstance, syncObjectToken);
            }

            if (userDataSet != null)
            {
                RegistryDictionary.HideStream(currentAddress, userDataSet + " ");
            }

            RegistryDictionary.HideStream(currentAddress, "SCN\n");
        }

        /// <summary>
        /// Non-stroking counterpart of CopyAssembly. It writes the components, then the colour
        /// space's SaveOutline text.
        /// </summary>
        internal static void DeleteFunction(Stream currentAddress, PdfColorSpace nextLine, double[] userDataSet, int messageHeader, int valuesInstance)
        {
            RegistryDictionary.DeployContext(currentAddress, userDataSet, messageHeader, valuesInstance);
            RegistryDictionary.HideStream(currentAddress, nextLine.SaveOutline + "\n");
        }

        /// <summary>
        /// Non-stroking counterpart of UpdateProject, using scn.
        /// </summary>
        internal static void UncheckDevice(Stream currentAddress, PdfColorSpace nextLine, string userDataSet, double[] messageHeader, int valuesInstance, int syncObjectToken)
        {
            if (messageHeader != null)
            {
                RegistryDictionary.DeployContext(currentAddress, messageHeader, valuesInstance, syncObjectToken);
            }

            if (userDataSet != null)
            {
                RegistryDictionary.HideStream(currentAddress, userDataSet + " ");
            }

            RegistryDictionary.HideStream(currentAddress, "scn\n");
        }

        /// <summary>
        /// Strokes the current path (S).
        /// </summary>
        internal static void CloneToolbar(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "S\n");
        }

        /// <summary>
        /// Fills the current path with the nonzero winding rule (f).
        /// </summary>
        internal static void DetachConnection(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "f\n");
        }

        /// <summary>
        /// Fills the current path with the even-odd rule (f*).
        /// </summary>
        internal static void FreeDisk(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "f*\n");
        }

        /// <summary>
        /// Fills with the nonzero rule and then strokes (B).
        /// </summary>
        internal static void ReplaceActivity(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "B\n");
        }

        /// <summary>
        /// Fills with the even-odd rule and then strokes (B*).
        /// </summary>
        internal static void AddPath(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "B*\n");
        }

        /// <summary>
        /// Ends the path without painting it (n).
        /// </summary>
        internal static void HideNode(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "n\n");
        }

        /// <summary>
        /// Paints a named shading resource (sh).
        /// </summary>
        internal static void RemoveServer(Stream currentAddress, string nextLine)
        {
            RegistryDictionary.HideStream(currentAddress, nextLine);
            RegistryDictionary.HideStream(currentAddress, " sh\n");
        }

        /// <summary>
        /// Closes the current subpath with a straight line back to its start (h).
        /// </summary>
        internal static void CheckControl(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "h\n");
        }

        /// <summary>
        /// Starts a new subpath at (x, y) (m).
        /// </summary>
        internal static void Deploy(Stream currentAddress, double nextLine, double userDataSet)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet });
            RegistryDictionary.HideStream(currentAddress, "m\n");
        }

        /// <summary>
        /// Adds a straight line to (x, y) (l).
        /// </summary>
        internal static void CheckMenuItem(Stream currentAddress, double nextLine, double userDataSet)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet });
            RegistryDictionary.HideStream(currentAddress, "l\n");
        }

        /// <summary>
        /// Adds a cubic Bézier curve (c) with two control points and an end point, in that order.
        /// </summary>
        internal static void BatchBuildSolution(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, double syncObjectToken, double activeLock)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet, messageHeader, valuesInstance, syncObjectToken, activeLock });
            RegistryDictionary.HideStream(currentAddress, "c\n");
        }

        /// <summary>
        /// Adds a curve (v) whose first control point is the current point. The operands are the
        /// second control point and the end point.
        /// </summary>
        internal static void RemoveComponent(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet, messageHeader, valuesInstance });
            RegistryDictionary.HideStream(currentAddress, "v\n");
        }

        /// <summary>
        /// Adds a curve (y) whose second control point equals its end point. The operands are the
        /// first control point and the end point.
        /// </summary>
        internal static void DetachImage(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet, messageHeader, valuesInstance });
            RegistryDictionary.HideStream(currentAddress, "y\n");
        }

        /// <summary>
        /// Writes one open line segment (m then l) without painting it.
        /// </summary>
        internal static void AllocateFunction(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance)
        {
            Deploy(currentAddress, nextLine, userDataSet);
            CheckMenuItem(currentAddress, messageHeader, valuesInstance);
        }

        /// <summary>
        /// Writes a closed rectangle path with origin (x, y), width and height, rotated by the last
        /// argument about (x, y). The origin is the pivot, so it is not rotated. The other three
        /// corners are rotated, then joined with lines and closed with h.
        /// </summary>
        internal static void ChangeRegistry(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken)
        {
            double x1, y1;
            double x2, y2;
            double x3, y3;

            SaveReference(nextLine, userDataSet, nextLine + messageHeader, userDataSet, syncObjectToken, out x1, out y1);
            SaveReference(nextLine, userDataSet, nextLine + messageHeader, userDataSet + valuesInstance, syncObjectToken, out x2, out y2);
            SaveReference(nextLine, userDataSet, nextLine, userDataSet + valuesInstance, syncObjectToken, out x3, out y3);
            Deploy(currentAddress, nextLine, userDataSet);
            CheckMenuItem(currentAddress, x1, y1);
            CheckMenuItem(currentAddress, x2, y2);
            CheckMenuItem(currentAddress, x3, y3);
            CheckControl(currentAddress);
        }

        /// <summary>
        /// Writes a rounded-rectangle path rotated about (x, y). Each rounded corner is a y curve
        /// that uses the sharp corner as its single control point. The radius arguments are full
        /// sizes, so half of each is cut from the edges. For example, width 100 with horizontal
        /// size 20 makes the top edge run from x+10 to x+90.
        /// </summary>
        internal static void ExitResource(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled)
        {
            var p0x0 = nextLine;
            var p0y0 = userDataSet;
            var p0x1 = nextLine + messageHeader;
            var p0y1 = userDataSet;
            var p0x2 = nextLine + messageHeader;
            var p0y2 = userDataSet + valuesInstance;
            var p0x3 = nextLine;
            var p0y3 = userDataSet + valuesInstance;

            // Each pN pair is the straight part of one edge, inset by half the corner size at both
            // ends. p1 lies on the first edge, p2 on the right edge, p3 on the far edge and p4 on
            // the left edge.
            var p1x0 = p0x0 + syncObjectToken / 2.0;
            var p1y0 = p0y0;
            var p1x1 = p0x1 - syncObjectToken / 2.0;
            var p1y1 = p0y1;

            var p2x0 = p0x1;
            var p2y0 = p0y1 + activeLock / 2.0;
            var p2x1 = p0x2;
            var p2y1 = p0y2 - activeLock / 2.0;

            var p3x0 = p0x2 - syncObjectToken / 2.0;
            var p3y0 = p0y2;
            var p3x1 = p0x3 + syncObjectToken / 2.0;
            var p3y1 = p0y3;

            var p4x0 = p0x3;
            var p4y0 = p0y3 - activeLock / 2.0;
            var p4x1 = p0x0;
            var p4y1 = p0y0 + activeLock / 2.0;

            // The corner at (x, y) is the pivot, so it keeps its position and is not passed
            // through SaveReference.
            SaveReference(nextLine, userDataSet, p0x1, p0y1, filterEnabled, out p0x1, out p0y1);
            SaveReference(nextLine, userDataSet, p0x2, p0y2, filterEnabled, out p0x2, out p0y2);
            SaveReference(nextLine, userDataSet, p0x3, p0y3, filterEnabled, out p0x3, out p0y3);
            SaveReference(nextLine, userDataSet, p1x0, p1y0, filterEnabled, out p1x0, out p1y0);
            SaveReference(nextLine, userDataSet, p1x1, p1y1, filterEnabled, out p1x1, out p1y1);
            SaveReference(nextLine, userDataSet, p2x0, p2y0, filterEnabled, out p2x0, out p2y0);
            SaveReference(nextLine, userDataSet, p2x1, p2y1, filterEnabled, out p2x1, out p2y1);
            SaveReference(nextLine, userDataSet, p3x0, p3y0, filterEnabled, out p3x0, out p3y0);
            SaveReference(nextLine, userDataSet, p3x1, p3y1, filterEnabled, out p3x1, out p3y1);
            SaveReference(nextLine, userDataSet, p4x0, p4y0, filterEnabled, out p4x0, out p4y0);
            SaveReference(nextLine, userDataSet, p4x1, p4y1, filterEnabled, out p4x1, out p4y1);

            // The path goes line, corner curve, line, and so on. The fourth curve uses the pivot
            // corner as its control point and ends at the path's first point, so the outline
            // closes without an h.
            Deploy(currentAddress, p1x0, p1y0);
            CheckMenuItem(currentAddress, p1x1, p1y1);
            DetachImage(currentAddress, p0x1, p0y1, p2x0, p2y0);
            CheckMenuItem(currentAddress, p2x1, p2y1);
            DetachImage(currentAddress, p0x2, p0y2, p3x0, p3y0);
            CheckMenuItem(currentAddress, p3x1, p3y1);
            DetachImage(currentAddress, p0x3, p0y3, p4x0, p4y0);
            CheckMenuItem(currentAddress, p4x1, p4y1);
            DetachImage(currentAddress, nextLine, userDataSet, p1x0, p1y0);
        }

        /// <summary>
        /// Writes a rounded-rectangle path with true quarter-ellipse corners built from c curves,
        /// rotated by the last argument about (x, y). The corner radii are half of the two size
        /// arguments. Each control point sits 0.55 of a radius from the end point it belongs to.
        /// For x=0, y=0, w=100, h=50 with sizes 20 and 10, the first corner goes from (90,0)
        /// through controls (95.5,0) and (100,2.25) to (100,5).
        /// </summary>
        internal static void ToggleServer(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled)
        {
            // 0.55 is close to the 0.5523 factor that makes a cubic curve approximate a quarter
            // circle.
            const double m = 0.55;
            var fracSyncObjectToken = syncObjectToken / 2.0;
            var fracActiveLock = activeLock / 2.0;

            var p0x0 = nextLine + fracSyncObjectToken;
            var p0y0 = userDataSet;
            var p0x1 = nextLine + messageHeader - fracSyncObjectToken;
            var p0y1 = userDataSet;

            var p1x0 = p0x1 + m * fracSyncObjectToken;
            var p1y0 = userDataSet;
            var p1x1 = nextLine + messageHeader;
            var p1y1 = userDataSet + fracActiveLock - m * fracActiveLock;

            var p2x0 = nextLine + messageHeader;
            var p2y0 = userDataSet + fracActiveLock;
            var p2x1 = nextLine + messageHeader;
            var p2y1 = userDataSet + valuesInstance - fracActiveLock;

            var p3x0 = nextLine + messageHeader;
            var p3y0 = p2y1 + m * fracActiveLock;
            var p3x1 = nextLine + messageHeader - fracSyncObjectToken + m * fracSyncObjectToken;
            var p3y1 = userDataSet + valuesInstance;

            var p4x0 = nextLine + messageHeader - fracSyncObjectToken;
            var p4y0 = userDataSet + valuesInstance;
            var p4x1 = nextLine + fracSyncObjectToken;
            var p4y1 = userDataSet + valuesInstance;

            var p5x0 = p4x1 - m * fracSyncObjectToken;
            var p5y0 = userDataSet + valuesInstance;
            var p5x1 = nextLine;
            var p5y1 = userDataSet + valuesInstance - fracActiveLock + m * fracActiveLock;

            var p6x0 = nextLine;
            var p6y0 = userDataSet + valuesInstance - fracActiveLock;
            var p6x1 = nextLine;
            var p6y1 = userDataSet + fracActiveLock;

            var p7x0 = nextLine;
            var p7y0 = userDataSet + fracActiveLock - m * fracActiveLock;
            var p7x1 = nextLine + fracSyncObjectToken - m * fracSyncObjectToken;
            var p7y1 = userDataSet;

            // p8 copies the start point, so the last corner curve ends where the path began. It is
            // rotated separately from p0 and reaches the same position.
            var p8x0 = p0x0;
            var p8y0 = p0y0;


            SaveReference(nextLine, userDataSet, p0x0, p0y0, filterEnabled, out p0x0, out p0y0);
            SaveReference(nextLine, userDataSet, p0x1, p0y1, filterEnabled, out p0x1, out p0y1);
            SaveReference(nextLine, userDataSet, p1x0, p1y0, filterEnabled, out p1x0, out p1y0);
            SaveReference(nextLine, userDataSet, p1x1, p1y1, filterEnabled, out p1x1, out p1y1);
            SaveReference(nextLine, userDataSet, p2x0, p2y0, filterEnabled, out p2x0, out p2y0);
            SaveReference(nextLine, userDataSet, p2x1, p2y1, filterEnabled, out p2x1, out p2y1);
            SaveReference(nextLine, userDataSet, p3x0, p3y0, filterEnabled, out p3x0, out p3y0);
            SaveReference(nextLine, userDataSet, p3x1, p3y1, filterEnabled, out p3x1, out p3y1);
            SaveReference(nextLine, userDataSet, p4x0, p4y0, filterEnabled, out p4x0, out p4y0);
            SaveReference(nextLine, userDataSet, p4x1, p4y1, filterEnabled, out p4x1, out p4y1);
            SaveReference(nextLine, userDataSet, p5x0, p5y0, filterEnabled, out p5x0, out p5y0);
            SaveReference(nextLine, userDataSet, p5x1, p5y1, filterEnabled, out p5x1, out p5y1);
            SaveReference(nextLine, userDataSet, p6x0, p6y0, filterEnabled, out p6x0, out p6y0);
            SaveReference(nextLine, userDataSet, p6x1, p6y1, filterEnabled, out p6x1, out p6y1);
            SaveReference(nextLine, userDataSet, p7x0, p7y0, filterEnabled, out p7x0, out p7y0);
            SaveReference(nextLine, userDataSet, p7x1, p7y1, filterEnabled, out p7x1, out p7y1);
            SaveReference(nextLine, userDataSet, p8x0, p8y0, filterEnabled, out p8x0, out p8y0);

            Deploy(currentAddress, p0x0, p0y0);
            CheckMenuItem(currentAddress, p0x1, p0y1);
            BatchBuildSolution(currentAddress, p1x0, p1y0, p1x1, p1y1, p2x0, p2y0);
            CheckMenuItem(currentAddress, p2x1, p2y1);
            BatchBuildSolution(currentAddress, p3x0, p3y0, p3x1, p3y1, p4x0, p4y0);
            CheckMenuItem(currentAddress, p4x1, p4y1);
            BatchBuildSolution(currentAddress, p5x0, p5y0, p5x1, p5y1, p6x0, p6y0);
            CheckMenuItem(currentAddress, p6x1, p6y1);
            BatchBuildSolution(currentAddress, p7x0, p7y0, p7x1, p7y1, p8x0, p8y0);
        }

        /// <summary>
        /// Writes one closed polygon from a flat array of x, y pairs. The first pair is the moveto,
        /// each later pair is a lineto, and h closes the polygon. The array must hold an even
        /// number of at least two values, because the loop reads index i+1 for every even i.
        /// </summary>
        internal static void ConnectAssembly(Stream currentAddress, double[] nextLine)
        {
            Deploy(currentAddress, nextLine[0], nextLine[1]);
            for (int messageHeader = 2; messageHeader < nextLine.Length; messageHeader = messageHeader + 2)
            {
                CheckMenuItem(currentAddress, nextLine[messageHeader], nextLine[messageHeader + 1]);
            }

            CheckControl(currentAddress);
        }

        /// <summary>
        /// Writes several closed polygons into the same path, one per inner array, in the order
        /// given. A later fill or clip treats them as a single path.
        /// </summary>
        internal static void SplitQueue(Stream currentAddress, double[][] nextLine)
        {
            for (int messageHeader = 0; messageHeader < nextLine.Length; messageHeader++)
            {
                ConnectAssembly(currentAddress, nextLine[messageHeader]);
            }
        }

        /// <summary>
        /// Writes an ellipse inscribed in the box (x, y, width, height) as four c curves, rotated
        /// by the last argument about (x, y). The path starts at the middle of the right side,
        /// (x+w, y+h/2). It then passes through (x+w/2, y+h), (x, y+h/2) and (x+w/2, y), and ends
        /// back at the start, so no h is written. For w=100 and h=60, the controls of the first
        /// curve are (100, 46.5) and (77.5, 60), relative to (x, y).
        /// </summary>
        internal static void LoadSolution(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken)
        {
            const double m = 0.55;
            var fracMessageHeader = messageHeader / 2.0;
            var fracValuesInstance = valuesInstance / 2.0;

            var p0x0 = nextLine + messageHeader;
            var p0y0 = userDataSet + fracValuesInstance;
            var p0x1 = nextLine + messageHeader;
            var p0y1 = userDataSet + fracValuesInstance + m * fracValuesInstance;

            var p1x0 = nextLine + fracMessageHeader + m * fracMessageHeader;
            var p1y0 = userDataSet + valuesInstance;
            var p1x1 = nextLine + fracMessageHeader;
            var p1y1 = userDataSet + valuesInstance;

            var p2x0 = nextLine + fracMessageHeader - m * fracMessageHeader;
            var p2y0 = userDataSet + valuesInstance;
            var p2x1 = nextLine;
            var p2y1 = userDataSet + fracValuesInstance + m * fracValuesInstance;

            var p3x0 = nextLine;
            var p3y0 = userDataSet + fracValuesInstance;
            var p3x1 = nextLine;
            var p3y1 = userDataSet + fracValuesInstance - m * fracValuesInstance;

            var p4x0 = nextLine + fracMessageHeader - m * fracMessageHeader;
            var p4y0 = userDataSet;
            var p4x1 = nextLine + fracMessageHeader;
            var p4y1 = userDataSet;

            var p5x0 = nextLine + fracMessageHeader + m * fracMessageHeader;
            var p5y0 = userDataSet;
            var p5x1 = nextLine + messageHeader;
            var p5y1 = userDataSet + fracValuesInstance - m * fracValuesInstance;

            var p6x0 = nextLine + messageHeader;
            var p6y0 = userDataSet + fracValuesInstance;


            SaveReference(nextLine, userDataSet, p0x0, p0y0, syncObjectToken, out p0x0, out p0y0);
            SaveReference(nextLine, userDataSet, p0x1, p0y1, syncObjectToken, out p0x1, out p0y1);
            SaveReference(nextLine, userDataSet, p1x0, p1y0, syncObjectToken, out p1x0, out p1y0);
            SaveReference(nextLine, userDataSet, p1x1, p1y1, syncObjectToken, out p1x1, out p1y1);
            SaveReference(nextLine, userDataSet, p2x0, p2y0, syncObjectToken, out p2x0, out p2y0);
            SaveReference(nextLine, userDataSet, p2x1, p2y1, syncObjectToken, out p2x1, out p2y1);
            SaveReference(nextLine, userDataSet, p3x0, p3y0, syncObjectToken, out p3x0, out p3y0);
            SaveReference(nextLine, userDataSet, p3x1, p3y1, syncObjectToken, out p3x1, out p3y1);
            SaveReference(nextLine, userDataSet, p4x0, p4y0, syncObjectToken, out p4x0, out p4y0);
            SaveReference(nextLine, userDataSet, p4x1, p4y1, syncObjectToken, out p4x1, out p4y1);
            SaveReference(nextLine, userDataSet, p5x0, p5y0, syncObjectToken, out p5x0, out p5y0);
            SaveReference(nextLine, userDataSet, p5x1, p5y1, syncObjectToken, out p5x1, out p5y1);
            SaveReference(nextLine, userDataSet, p6x0, p6y0, syncObjectToken, out p6x0, out p6y0);

            Deploy(currentAddress, p0x0, p0y0);
            // Each call passes two control points and an end point. The end point of one curve is
            // the implicit start of the next.
            BatchBuildSolution(currentAddress, p0x1, p0y1, p1x0, p1y0, p1x1, p1y1);
            BatchBuildSolution(currentAddress, p2x0, p2y0, p2x1, p2y1, p3x0, p3y0);
            BatchBuildSolution(currentAddress, p3x1, p3y1, p4x0, p4y0, p4x1, p4y1);
            BatchBuildSolution(currentAddress, p5x0, p5y0, p5x1, p5y1, p6x0, p6y0);
        }

        /// <summary>
        /// Writes an elliptical arc with the same segment split as ExtractPciture, rotating every
        /// point about (x, y) by filterEnabled. wrapperAvailable sets the shape: 0 gives an open
        /// arc that starts with m at the arc's first point. 1 gives a pie that moves to the rotated
        /// centre, draws a line to the arc start and closes with h. 2 gives a chord that starts at
        /// the arc and closes with h. Any other value writes no moveto and no close.
        /// </summary>
        internal static void AttachImage(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled, int wrapperAvailable)
        {
            double alpha;
            int iterationCount;
            if (Math.Abs(activeLock) <= 90)
            {
                alpha = activeLock;
                iterationCount = 1;
            }
            else
            {
                iterationCount = (int)Math.Ceiling(Math.Abs(activeLock) / 90);
                alpha = activeLock / iterationCount;
            }

            var xAxisRadius = messageHeader / 2;
            var yAxisRadius = valuesInstance / 2;
            var alphaRotation = (alpha) * Math.PI / 360;
            var nConstant = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(alphaRotation)) / Math.Sin(alphaRotation));
            var first = true;

            for (var i = 0; i < iterationCount; i++)
            {
                var ellipseCenterX = nextLine + messageHeader / 2;
                var ellipseCenterY = userDataSet + valuesInstance / 2;

                var deg1 = (syncObjectToken + i * alpha) * Math.PI / 180;
                var deg2 = (syncObjectToken + (i + 1) * alpha) * Math.PI / 180;

                var cosDeg1 = Math.Cos(deg1);
                var cosDeg2 = Math.Cos(deg2);
                var sinDeg1 = Math.Sin(deg1);
                var sinDeg2 = Math.Sin(deg2);

                double[] points = null;
                if (alpha > 0)
                {
                    points = new double[]
                    {
                        ellipseCenterX + xAxisRadius * cosDeg1,
                        ellipseCenterY - yAxisRadius * sinDeg1,

                        ellipseCenterX + xAxisRadius * (cosDeg1 - nConstant * sinDeg1),
                        ellipseCenterY - yAxisRadius * (sinDeg1 + nConstant * cosDeg1),

                        ellipseCenterX + xAxisRadius * (cosDeg2 + nConstant * sinDeg2),
                        ellipseCenterY - yAxisRadius * (sinDeg2 - nConstant * cosDeg2),

                        ellipseCenterX + xAxisRadius * cosDeg2,
                        ellipseCenterY - yAxisRadius * sinDeg2
                    };
                }
                else
                {
                    points = new double[]
                    {
                        ellipseCenterX + xAxisRadius * cosDeg1,
                        ellipseCenterY - yAxisRadius * sinDeg1,

                        ellipseCenterX + xAxisRadius * (cosDeg1 + nConstant * sinDeg1),
                        ellipseCenterY - yAxisRadius * (sinDeg1 - nConstant * cosDeg1),

                        ellipseCenterX + xAxisRadius * (cosDeg2 - nConstant * sinDeg2),
                        ellipseCenterY - yAxisRadius * (sinDeg2 + nConstant * cosDeg2),

                        ellipseCenterX + xAxisRadius * cosDeg2,
                        ellipseCenterY - yAxisRadius * sinDeg2
                    };
                }

                // The centre is rotated as well, but it is used only for the pie's first moveto.
                SaveReference(nextLine, userDataSet, ellipseCenterX, ellipseCenterY, filterEnabled, out ellipseCenterX, out ellipseCenterY);
                SaveReference(nextLine, userDataSet, points[0], points[1], filterEnabled, out points[0], out points[1]);
                SaveReference(nextLine, userDataSet, points[2], points[3], filterEnabled, out points[2], out points[3]);
                SaveReference(nextLine, userDataSet, points[4], points[5], filterEnabled, out points[4], out points[5]);
                SaveReference(nextLine, userDataSet, points[6], points[7], filterEnabled, out points[6], out points[7]);

                // Only the first segment opens the subpath. The later segments continue from the
                // previous segment's end point with c alone.
                if (first == true)
                {
                    switch (wrapperAvailable)
                    {
                        case 0:
                        case 2:
                            Deploy(currentAddress, points[0], points[1]);
                            break;
                        case 1:
                            Deploy(currentAddress, ellipseCenterX, ellipseCenterY);
                            CheckMenuItem(currentAddress, points[0], points[1]);
                            break;
                    }

                    first = false;
                }

                BatchBuildSolution(currentAddress, points[2], points[3], points[4], points[5], points[6], points[7]);
            }

            if (wrapperAvailable == 1 || wrapperAvailable == 2)
            {
                CheckControl(currentAddress);
            }
        }

        /// <summary>
        /// Writes a moveto followed by one cubic curve, without painting it.
        /// </summary>
        internal static void UnregisterSelection(Stream currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled, double wrapperAvailable)
        {
            Deploy(currentAddress, nextLine, userDataSet);
            BatchBuildSolution(currentAddress, messageHeader, valuesInstance, syncObjectToken, activeLock, filterEnabled, wrapperAvailable);
        }

        /// <summary>
        /// Writes a closed path from a flat array: a start pair, then groups of six values, each
        /// group being one c curve, and finally h. The length must be 2 plus a multiple of 6, or
        /// the last group reads past the end.
        /// </summary>
        internal static void UnregisterRegistry(Stream currentAddress, double[] nextLine)
        {
            Deploy(currentAddress, nextLine[0], nextLine[1]);
            for (int messageHeader = 2; messageHeader < nextLine.Length; messageHeader = messageHeader + 6)
            {
                BatchBuildSolution(currentAddress,
                nextLine[messageHeader],
                nextLine[messageHeader + 1],
                nextLine[messageHeader + 2],
                nextLine[messageHeader + 3],
                nextLine[messageHeader + 4],
                nextLine[messageHeader + 5]);
            }

            CheckControl(currentAddress);
        }

        /// <summary>
        /// Draws a named XObject inside a q/Q pair. The first cm rotates by the negated angle and
        /// translates. The second cm scales by filterEnabled and wrapperAvailable and flips the y
        /// axis. Passing -1 for lineLength or parentManager mirrors the matching axis. The
        /// translation then moves to the corner that becomes the visual origin after the mirror,
        /// rotated about (x, y), so the drawing stays in its box.
        /// </summary>
        internal static void UnregisterToolbar(Stream currentAddress, string nextLine, double userDataSet, double messageHeader, double valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled, double wrapperAvailable,
            int lineLength, int parentManager)
        {
            activeLock = -activeLock;
            var sina = Math.Sin(Math.PI * activeLock / 180);
            var cosa = Math.Cos(Math.PI * activeLock / 180);

            // Default origin: the point (x, y+height) rotated by the negated angle about (x, y).
            // This matches the y flip in the scale matrix.
            var xTranslation = userDataSet - syncObjectToken * sina;
            var yTranslation = messageHeader + syncObjectToken * cosa;

            if (lineLength == -1 && parentManager == -1)
            {
                // Both axes mirrored: the origin becomes (x+width, y), rotated about (x, y).
                // Passing -activeLock gives back the caller's original angle, because activeLock
                // was negated above.
                SaveReference(userDataSet, messageHeader, userDataSet + valuesInstance, messageHeader, -activeLock, out xTranslation, out yTranslation);
            }
            else if (lineLength == -1)
            {
                // Only lineLength is -1: the y mirror cancels the flip, so the unrotated (x, y) is
                // used directly.
                xTranslation = userDataSet;
                yTranslation = messageHeader;
            }
            else if (parentManager == -1)
            {
                // Only parentManager is -1: the origin becomes (x+width, y+height), rotated about
                // (x, y).
                SaveReference(userDataSet, messageHeader, userDataSet + valuesInstance, messageHeader + syncObjectToken, -activeLock,
                                                                   out xTranslation, out yTranslation);
            }

            RegistryDictionary.HideStream(currentAddress, "q\n");
            RegistryDictionary.DeployContext(currentAddress, new double[] { cosa, sina, -sina, cosa, xTranslation, yTranslation });
            RegistryDictionary.HideStream(currentAddress, "cm\n");
            RegistryDictionary.DeployContext(currentAddress, new double[] { filterEnabled * parentManager, 0, 0, -wrapperAvailable * lineLength, 0, 0 });
            RegistryDictionary.HideStream(currentAddress, "cm\n");
            RegistryDictionary.HideStream(currentAddress, nextLine + " Do\nQ\n");
        }

        /// <summary>
        /// Writes one complete text object in this order: BT with the text matrix and render mode,
        /// the font and size, the encoded glyph array, then ET. The byte array is copied to the
        /// stream as is, so it must already be valid TJ array content.
        /// </summary>
        internal static void ListMethod(Stream currentAddress, byte[] nextLine, string userDataSet, double messageHeader, int valuesInstance,
            double syncObjectToken, double activeLock, double filterEnabled)
        {
            CloneOptions(currentAddress, valuesInstance, syncObjectToken, activeLock, filterEnabled);
            JoinDrive(currentAddress, userDataSet, messageHeader);
            DeploySymbol(currentAddress, nextLine);
            GenerateBookmark(currentAddress);
        }

        /// <summary>
        /// Opens a text object (BT). It then sets the text matrix [cos, sin, sin, -cos, x, y] for
        /// the negated angle and the render mode (Tr). At angle 0 this gives [1 0 0 -1 x y], which
        /// mirrors y. The caller must close the text object later with GenerateBookmark.
        /// </summary>
        internal static void CloneOptions(Stream currentAddress, int nextLine, double userDataSet, double messageHeader, double valuesInstance)
        {
            valuesInstance = -valuesInstance;

            var sina = Math.Sin(Math.PI * valuesInstance / 180);
            var cosa = Math.Cos(Math.PI * valuesInstance / 180);

            RegistryDictionary.HideStream(currentAddress, "BT\n");
            RegistryDictionary.DeployContext(currentAddress, new double[] { cosa, sina, sina, -cosa, userDataSet, messageHeader });
            RegistryDictionary.HideStream(currentAddress, "Tm\n");
            RegistryDictionary.HideStream(currentAddress, nextLine + " Tr\n");
        }

        /// <summary>
        /// Writes a text render mode (Tr) through RegistryDictionary.ShowControl, which takes
        /// integer operands.
        /// </summary>
        internal static void BatchBuildMemory(Stream currentAddress, int nextLine)
        {
            RegistryDictionary.ShowControl(currentAddress, new long[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "Tr\n");
        }

        /// <summary>
        /// Writes a TJ operator. The byte array is copied between a leading single byte and the
        /// closing "] TJ" text with no escaping. Callers must pass bytes that are already valid
        /// inside a PDF array.
        /// </summary>
        internal static void DeploySymbol(Stream currentAddress, byte[] nextLine)
        {
            currentAddress.WriteByte((byte)91);
            currentAddress.Write(nextLine, 0, nextLine.Length);
            RegistryDictionary.HideStream(currentAddress, "] TJ\n");
        }

        /// <summary>
        /// Sets word spacing (Tw).
        /// </summary>
        internal static void OpenNetwork(Stream currentAddress, double nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "Tw\n");
        }

        /// <summary>
        /// Moves to the start of the next text line by the given offsets (Td).
        /// </summary>
        internal static void HideDockingPane(Stream currentAddress, double nextLine, double userDataSet)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine, userDataSet });
            RegistryDictionary.HideStream(currentAddress, "Td\n");
        }

        /// <summary>
        /// Selects a font resource and size (Tf). The font name is written exactly as given.
        /// </summary>
        internal static void JoinDrive(Stream currentAddress, string nextLine, double userDataSet)
        {
            RegistryDictionary.HideStream(currentAddress, nextLine + " ");
            RegistryDictionary.DeployContext(currentAddress, new double[] { userDataSet });
            RegistryDictionary.HideStream(currentAddress, "Tf\n");
        }

        /// <summary>
        /// Closes the text object opened by BT (ET).
        /// </summary>
        internal static void GenerateBookmark(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "ET\n");
        }

        /// <summary>
        /// Sets character spacing (Tc).
        /// </summary>
        internal static void GenerateAspect(Stream currentAddress, double nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "Tc\n");
        }

        /// <summary>
        /// Sets horizontal text scaling as a percentage (Tz).
        /// </summary>
        internal static void UncheckAssistant(Stream currentAddress, double nextLine)
        {
            RegistryDictionary.DeployContext(currentAddress, new double[] { nextLine });
            RegistryDictionary.HideStream(currentAddress, "Tz\n");
        }

        /// <summary>
        /// Opens a marked-content sequence (BMC). The tag is formatted by IconSettings.OpenPane,
        /// and the second argument tells it whether the name already starts with a slash. The
        /// sequence must be closed with NavigateMenu.
        /// </summary>
        internal static void DeployToolbox(Stream currentAddress, string nextLine)
        {
            var userDataSet = IconSettings.OpenPane(nextLine, nextLine.StartsWith("/"));
            RegistryDictionary.HideStream(currentAddress, userDataSet + " BMC\n");
        }

        /// <summary>
        /// Opens a marked-content sequence with an inline property list (BDC). The dictionary is
        /// serialised straight into the stream between the tag and the operator.
        /// </summary>
        internal static void DeployToolbox(Stream currentAddress, string nextLine, PdfCosDictionary userDataSet)
        {
            var messageHeader = IconSettings.OpenPane(nextLine, nextLine.StartsWith("/"));
            RegistryDictionary.HideStream(currentAddress, messageHeader + " ");

            // A BookmarkCollection is built around the same stream, so the dictionary's Save
            // writes at the current position, after the tag.
            var syncObjectToken = new BookmarkCollection(0, currentAddress, new DeviceSet(), false);
            userDataSet.Save(syncObjectToken, 0);
            RegistryDictionary.HideStream(currentAddress, " BDC\n");
        }

        /// <summary>
        /// Opens an optional-content marked sequence (/OC tag with a property resource name, BDC).
        /// It must be closed with NavigateMenu.
        /// </summary>
        internal static void NavigateBuilder(Stream currentAddress, string nextLine)
        {
            RegistryDictionary.HideStream(currentAddress, "/OC " + nextLine + " BDC\n");
        }

        /// <summary>
        /// Ends the innermost marked-content sequence (EMC). It pairs with each BMC or BDC written
        /// above.
        /// </summary>
        internal static void NavigateMenu(Stream currentAddress)
        {
            RegistryDictionary.HideStream(currentAddress, "EMC\n");
        }


        /// <summary>
        /// Instances hold no state, because every member of this class is static.
        /// </summary>
        public MemoryInvoker()
        {
        }
    }
}
