/*
 * Converts colors between CMYK and RGB using static helpers that keep no state, so any of them can
 * be called on its own in any order. One CMYK-to-RGB overload works on 0–255 bytes with a fixed
 * polynomial, and the other works on 0–1 doubles by multilinear blending. A third helper turns 0–1
 * RGB into 0–1 CMYK. The double overload is what PdfCmykColorSpace.ConvertToRgb calls, and it
 * scales the 0–1 result to bytes.
 */
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class PdfColorUtility
  {
    public PdfColorUtility()
    {
    }

    /// <summary>Converts CMYK (0 - 255) color to RGB.</summary>
    public static void ConvertCmykToRgb(byte[] cmyk, int cmykOffset, byte[] rgb, int rgbOffset)
    {
      // The ink amounts are inverted, so 255 means no ink and 0 means full ink; the polynomial
      // below works on these inverted values.
      double c = 255 - cmyk[cmykOffset];
      double m = 255 - cmyk[cmykOffset + 1];
      double y = 255 - cmyk[cmykOffset + 2];
      double k = 255 - cmyk[cmykOffset + 3];

      double r = 0, g = 0, b = 0;

      r = 80 + 0.5882 * c - 0.3529 * m - 0.1373 * y + 0.00185 * c * m + 0.00046 * y * c;
      g = 66 - 0.1961 * c + 0.2745 * m - 0.0627 * y + 0.00215 * c * m + 0.00008 * y * c + 0.00062 * y * m;
      b = 86 - 0.3255 * c - 0.1569 * m + 0.1647 * y + 0.00046 * c * m + 0.00123 * y * c + 0.00215 * y * m;

      // Black scales each channel by the inverted K over 255, then 0.5 is added so the later byte
      // cast rounds. For example, zero ink gives r ≈ 255.2, then 255.7 after rounding, which is
      // clamped to 255. Full K makes every channel 0.5, which becomes 0.
      r = r * k / 255 + 0.5;
      if (r > 255)
      {
        r = 255;
      }
      if (r < 0)
      {
        r = 0;
      }

      g = g * k / 255 + 0.5;
      if (g > 255)
      {
        g = 255;
      }
      if (g < 0)
      {
        g = 0;
      }

      b = b * k / 255 + 0.5;
      if (b > 255)
      {
        b = 255;
      }
      if (b < 0)
      {
        b = 0;
      }

      rgb[rgbOffset] = (byte)r;
      rgb[rgbOffset + 1] = (byte)g;
      rgb[rgbOffset + 2] = (byte)b;
    }

    public static void ConvertCmykToRgb(double[] cmyk, int cmykOffset, ref double r, ref double g, ref double b)
    {
      // The result is a weighted sum of fixed RGB values, one for each corner of the CMYK unit
      // hypercube. Each weight is the product of each component or its complement, so the weights
      // sum to 1. For zero ink, every complement is 1, so r = g = b = 1 and all other terms
      // vanish. The corner where all four components are 1 has no term and adds zero.
      double c = 1 - cmyk[cmykOffset];
      double m = 1 - cmyk[cmykOffset + 1];
      double y = 1 - cmyk[cmykOffset + 2];
      double k = 1 - cmyk[cmykOffset + 3];

      double value = c * m * y * k;
      r = g = b = value;

      value = c * m * y * cmyk[cmykOffset + 3];
      r += 0.1373 * value;
      g += 0.1216 * value;
      b += 0.1255 * value;

      value = c * m * cmyk[cmykOffset + 2] * k;
      r += value;
      g += 0.9490 * value;

      value = c * m * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
      r += 0.1098 * value;
      g += 0.1020 * value;

      value = c * cmyk[cmykOffset + 1] * y * k;
      r += 0.9255 * value;
      b += 0.5490 * value;

      value = c * cmyk[cmykOffset + 1] * y * cmyk[cmykOffset + 3];
      r += 0.1412 * value;

      value = c * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k;
      r += 0.9294 * value;
      g += 0.1098 * value;
      b += 0.1412 * value;

      value = c * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
      r += 0.1333 * value;

      value = cmyk[cmykOffset] * m * y * k;
      g += 0.6784 * value;
      b += 0.9373 * value;

      value = cmyk[cmykOffset] * m * y * cmyk[cmykOffset + 3];
      g += 0.0588 * value;
      b += 0.1412 * value;

      value = cmyk[cmykOffset] * m * cmyk[cmykOffset + 2] * k;
      g += 0.6510 * value;
      b += 0.3137 * value;

      value = cmyk[cmykOffset] * m * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
      g += 0.0745 * value;

      value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * y * k;
      r += 0.1804 * value;
      g += 0.1922 * value;
      b += 0.5725 * value;

      value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * y * cmyk[cmykOffset + 3];
      b += 0.0078 * value;

      value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k;
      r += 0.2118 * value;
      g += 0.2119 * value;
      b += 0.2235 * value;

    }

    internal static void GenerateEmulator(double r, double g, double b, out double c, out double m, out double y, out double k)
    {
      // Pure black is handled first because here k would be 1 and 1 - k would divide by zero.
      if ((r == 0) && (g == 0) && (b == 0))
      {
        c = m = y = 0;
        k = 1;
        return;
      }

      // For example, r=1, g=0.5, b=0 gives k=0, c=0, m=0.5, y=1.
      k = 1 - Math.Max(r, Math.Max(g, b));
      c = (1 - r - k) / (1 - k);
      m = (1 - g - k) / (1 - k);
      y = (1 - b - k) / (1 - k);
    }
  }
}
