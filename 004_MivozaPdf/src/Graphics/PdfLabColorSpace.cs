using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a CIE based L*a*b* color space.
	/// </summary>
	public class PdfLabColorSpace : PdfColorSpace
	{
		//ctor
		internal PdfLabColorSpace(PdfCosArray array):base(array)
		{
			type = PdfColorSpaceType.Lab;
		}

		/// <summary>
		/// Creates instance of the <see cref="PdfLabColorSpace"/> object.
		/// </summary>
		public PdfLabColorSpace():base(new PdfCosArray())
		{
			// A new space is the array [/Lab <<dict>>]; every property reads index 1 as a
			// dictionary, so this order must hold.
			SortComponent.Add( PdfNames.Lab );
			SortComponent.Add(new PdfCosDictionary());
			// WhitePoint is set here because its setter rejects null, so the dictionary always
			// carries a three-element value.
			WhitePoint = new[]{0.9505, 1.0, 1.089};
			type = PdfColorSpaceType.Lab;
		}

		internal PdfCosArray SortComponent
		{
			get
			{
				return QuoteNode as PdfCosArray;
			}
		}

		/// <summary>
		/// Gets or sets the <b>WhitePoint</b> array specifying the diffuse white point of the color space.
		/// </summary>
		public double[] WhitePoint
		{
			get
			{
				double[] value = null;
				
				var range = (((PdfCosDictionary) SortComponent[1])[PdfNames.WhitePoint] as PdfCosArray);
				if (range !=null)
				{
					value = range.ExtractXmlFile();
				}
				return value;
			}
			set
			{
				// Null is rejected because WhitePoint cannot be removed, unlike BlackPoint and
				// Range.
				if (value == null || value.Length != 3)
				{
					throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
				}

				((PdfCosDictionary) SortComponent[1])[PdfNames.WhitePoint] = new PdfCosArray( value );
			}
		}

		/// <summary>
		/// Gets or sets the <b>BlackPoint</b> array specifying the diffuse black point of the color space.
		/// If black point not specified null will be returned.
		/// </summary>
		public double[] BlackPoint
		{
			get
			{
				double[] value = null;
				var range = (((PdfCosDictionary)SortComponent[1])[PdfNames.BlackPoint] as PdfCosArray);
				if (range != null)
				{
					value = range.ExtractXmlFile();
				}
				return value;
			}
			set
			{
				if (value != null)
				{
					if (value.Length != 3)
					{
						throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
					}
				}

				var dictionary =((PdfCosDictionary)SortComponent[1]);

				if (value != null) 
				{
					dictionary[PdfNames.BlackPoint] = new PdfCosArray( value );
				}
				else
				{
					// Assigning null removes the BlackPoint entry, so the getter then returns
					// null.
					dictionary[PdfNames.BlackPoint] = null;//remove
				}
			}
		}

		/// <summary>
		/// Gets or sets the <b>Range</b> array specifying the minimum and maximum valid values of the a* and b* components of the color in the space.
		/// </summary>
		public double[] Range
		{
			get
			{
				double[] value = null;
				var range = (((PdfCosDictionary)SortComponent[1])[PdfNames.Range] as PdfCosArray);
				if (range != null)
				{
					value = range.ExtractXmlFile();
				}
				return value;
			}
			set
			{
				if (value != null)
				{
					// Four values: minimum and maximum for a*, then for b*.
					if (value.Length != 4)
					{
						throw new ArgumentOutOfRangeException("Range", "Range array must have 4 elements.");
					}
				}

				var dictionary = ((PdfCosDictionary)SortComponent[1]);

				if (value != null)
				{
					dictionary[PdfNames.Range] = new PdfCosArray( value );
				}
				else
				{
					// Assigning null removes the Range entry, so the getter then returns null.
					dictionary[PdfNames.Range] = null;//remove
				}
			}
		}

		/// <summary>
		/// Gets the number of color components.
		/// </summary>
		public override int ColorComponentCount
		{
			get { return 3; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get
			{
				// Lab colors are shown through the RGB conversion.
				return PdfColorSpaceType.Rgb;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="colorOffset"></param>
		/// <param name="rgb"></param>
		/// <param name="rgbOffset"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			double ll = color[colorOffset];
			double aa = color[colorOffset + 1];
			double bb = color[colorOffset + 2];
			double M = (ll + 16d) / 116d;
			double L = M + (aa / 500d);
			double N = M - (bb / 200d);

			// Inverse of the CIE Lab companding: 0.2069 is 6/29, 0.1379 is 4/29 and 0.1284 is
			// 3*(6/29)^2, so cubing above 6/29 and the linear segment below meet there. For
			// L*=100, a*=b*=0, M, L and N are all 1, and so are XR, yr and ZR.
			double XR = (L >= 0.20689655172413793d)
							  ? L * L * L
							  : (0.12841854934601665d) * (L - 0.13793103448275862d);
			double yr = (M >= 0.20689655172413793d)
							  ? M * M * M
							  : (0.12841854934601665d) * (M - 0.13793103448275862d);
			double ZR = (N >= 0.20689655172413793d)
							  ? N * N * N
							  : (0.12841854934601665d) * (N - 0.13793103448275862d);

			// The 3x3 matrix maps XYZ to linear RGB; each row is then scaled by its own fixed
			// factor. These factors are constants and do not follow the WhitePoint property.
			double xx = (3.240449d * XR + -1.537136d * yr + -0.498531d * ZR) * 0.830026d;
			double yy = (-0.969265d * XR + 1.876011d * yr + 0.04155600070953369d * ZR) * 1.05452d;
			double zz = (0.055643d * XR + -0.204026d * yr + 1.057229d * ZR) * 1.1003d;

			// Each channel is clamped to [0,1] before the square root so out-of-gamut colors never
			// produce NaN or overflow the byte; adding 0.5 rounds to the nearest of 0..255.
			rgb[rgbOffset] = (byte)((Math.Sqrt((xx < 0d) ? 0d : (xx > 1d) ? 1d : xx) * 255d) + 0.5d);
			rgb[rgbOffset + 1] = (byte)((Math.Sqrt((yy < 0d) ? 0d : (yy > 1d) ? 1d : yy) * 255d) + 0.5d);
			rgb[rgbOffset + 2] = (byte)((Math.Sqrt((zz < 0d) ? 0d : (zz > 1d) ? 1d : zz) * 255d) + 0.5d);
		}

		/// <summary>
		/// Same conversion as ConvertToRgb but writes unrounded doubles in [0,1]; it reads color
		/// from index 0 and ignores colorLength, so color must hold at least 3 values.
		/// </summary>
		internal override void SelectMenuItem(double[] color, int colorLength, double[] rgb, int rgbOffset) 
		{
			double ll = color[0];
			double aa = color[1];
			double bb = color[2];

			double M = (ll + 16d)/116d;
			double L = M + (aa/500d);
			double N = M - (bb/200d);

			double XR = (L >= 0.20689655172413793d)
							  ? L*L*L
							  : (0.12841854934601665d)*(L - 0.13793103448275862d);
			double yr = (M >= 0.20689655172413793d)
							  ? M*M*M
							  : (0.12841854934601665d)*(M - 0.13793103448275862d);
			double ZR = (N >= 0.20689655172413793d)
							  ? N*N*N
							  : (0.12841854934601665d)*(N - 0.13793103448275862d);

			double xx = (3.240449d*XR + -1.537136d*yr + -0.498531d*ZR)*0.830026d;
			double yy = (-0.969265d*XR + 1.876011d*yr + 0.04155600070953369d*ZR)*1.05452d;
			double zz = (0.055643d*XR + -0.204026d*yr + 1.057229d*ZR) * 1.1003;

			// Clamped to [0,1] before the square root so the result stays in [0,1].
			rgb[rgbOffset] = Math.Sqrt((xx < 0d) ? 0d : (xx > 1d) ? 1d : xx);

			rgb[rgbOffset + 1] = Math.Sqrt((yy < 0d) ? 0d : (yy > 1d) ? 1d : yy );

			rgb[rgbOffset + 2] = Math.Sqrt((zz < 0.0) ? 0.0 : (zz > 1d) ? 1d : zz );
		}

		internal override PdfColor CopyResource(double[] components)
		{
			// components must hold at least L*, a* and b*, in that order.
			return new PdfLabColor( this ) {L = components[0], A = components[1], B = components[2]};
		}
	}
}
