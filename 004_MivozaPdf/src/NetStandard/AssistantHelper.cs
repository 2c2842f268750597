/*
 * Small numeric helpers for colour blending, linear interpolation and bounding boxes.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class AssistantHelper
    {
        internal static int GenerateEmulator(int value, int factor)
        {
            // Divides value × factor by 255 with rounding, using only shifts: 255 × 255 + 128 is
            // 65153, adding 65153 >> 8 = 254 gives 65407, and 65407 >> 8 yields 255.
            var product = value*factor + 128;
            return (product + (product >> 8)) >> 8;
        }

        internal static double CheckActivator(double x, double x0, double x1, double y0,
            double y1)
        {
            // Equal x endpoints would divide by zero, so y0 is returned; equal y endpoints give y0
            // for any x.
            if (x0 == x1)
            {
                return y0;
            }
            else
            {
                if (y0 == y1)
                {
                    return y0;
                }
                else
                {
                    return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
                }
            }
        }

        internal static PdfVisualRectangle ReduceTreeNode(PdfPoint[] points)
        {
            // The first point replaces these sentinel extremes. An empty array keeps them, which
            // gives a rectangle at 999999999 with negative width and height.
            double points1_Left = 999999999;
            double points1_Right = -999999999;

            double points1_Bottom = 999999999;
            double points1_Top = -999999999;

            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].X < points1_Left)
                {
                    points1_Left = points[i].X;
                }

                if (points[i].X > points1_Right)
                {
                    points1_Right = points[i].X;
                }

                if (points[i].Y < points1_Bottom)
                    points1_Bottom = points[i].Y;

                if (points[i].Y > points1_Top)
                    points1_Top = points[i].Y;
            }

            return new PdfVisualRectangle(points1_Left, points1_Bottom, points1_Right - points1_Left, points1_Top - points1_Bottom);
        }
    }
}
