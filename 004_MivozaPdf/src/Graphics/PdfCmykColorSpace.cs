using Mivoza.Pdf.Core;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
  /// <summary>Represents PDF DeviceCMYK color space.</summary>
  public class PdfCmykColorSpace : PdfColorSpace
  {
    /// <summary>Inits new instance of PdfCmykColorSpace class.</summary>
    public PdfCmykColorSpace()
      : base(PdfNames.DeviceCMYK)
    {
      type = PdfColorSpaceType.Cmyk;
    }

    /// <summary>Returns true if objects are equal.</summary>
    /// <param name="obj">Color space to compare.</param>
    /// <returns>True if spaces are equal.</returns>
    public override bool Equals(object obj)
    {
      // Every instance is equal to every other, since DeviceCMYK carries no parameters.
      return obj is PdfCmykColorSpace;
    }

    internal override string SaveStore
    {
      get { return "/DeviceCMYK"; }
    }

    /// <summary>Returns hashcode.</summary>
    /// <returns>Hashcode.</returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>Gets number of color components.</summary>
    public override int ColorComponentCount
    {
      // One component each for cyan, magenta, yellow and black.
      get { return 4; }
    }

    internal override PdfColorSpaceType ShowReference
    {
      get { return PdfColorSpaceType.Cmyk; }
    }

    /// <summary>Converts color with this color space to RGB color.</summary>
    /// <param name="color">Color with this color space.</param>
    /// <param name="colorOffset">Offset in color components where this color starts.</param>
    /// <param name="rgb">Output RGB color.</param>
    /// <param name="rgbOffset">Offset in bytes where output RGB color should start.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
    {
      double c = 0;
      double m = 0;
      double y = 0;

      PdfColorUtility.ConvertCmykToRgb(color, colorOffset, ref c, ref m, ref y);

      // The double overload returns r, g and b in 0 to 1 through the ref arguments c, m and y, so
      // each is scaled to 0 to 255 and rounded by adding 0.5 before truncation; 0.5 gives 128.
      rgb[rgbOffset] = (byte)(c * (byte.MaxValue) + 0.5);
      rgb[rgbOffset + 1] = (byte)(m * (byte.MaxValue) + 0.5);
      rgb[rgbOffset + 2] = (byte)(y * (byte.MaxValue) + 0.5);
    }

    internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
    {
      // Copies exactly four components; both arrays need at least four slots past their offsets.
      destination[destinationOffset] = source[sourceOffset];
      destination[destinationOffset + 1] = source[sourceOffset + 1];
      destination[destinationOffset + 2] = source[sourceOffset + 2];
      destination[destinationOffset + 3] = source[sourceOffset + 3];
    }

    internal override PdfColor CopyResource(double[] components)
    {
      // Only the first four components are read; a shorter array throws.
      return new PdfCmykColor(components[0], components[1], components[2], components[3]);
    }
  }
}
