// Radial shading (between two circles), ShadingType 3. Missing from the tree; written from its
// callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Colour blended from the start circle to the end circle.
	/// </summary>
	public class PdfRadialShading : PdfShading
	{
		private PdfFunction function;

		public PdfRadialShading() : base()
		{
			PdfShadingDictionary[PdfNames.ShadingType] = new PdfCosNumber(3);
			PdfShadingDictionary[PdfNames.GetMatchingName("/Coords")] = new PdfCosArray(new double[6]);
			PdfShadingDictionary[PdfNames.GetMatchingName("/Extend")] = new PdfCosArray(new PdfCosObject[] { new PdfCosBoolean(false), new PdfCosBoolean(false) });
		}

		internal PdfRadialShading(PdfCosDictionary shadingDictionary) : base(shadingDictionary)
		{
		}

		private PdfCosArray Coords
		{
			get { return PdfShadingDictionary[PdfNames.GetMatchingName("/Coords")] as PdfCosArray; }
		}

		private PdfCosArray Extend
		{
			get { return PdfShadingDictionary[PdfNames.GetMatchingName("/Extend")] as PdfCosArray; }
		}

		/// <summary>Centre of the start circle.</summary>
		public PdfPoint StartCircleCenter
		{
			get { return new PdfPoint(Coords.GetElementAsNumber(0), Coords.GetElementAsNumber(1)); }
			set { Coords[0] = new PdfCosNumber(value.X); Coords[1] = new PdfCosNumber(value.Y); }
		}

		/// <summary>Radius of the start circle.</summary>
		public double StartCircleRadius
		{
			get { return Coords.GetElementAsNumber(2); }
			set { Coords[2] = new PdfCosNumber(value); }
		}

		/// <summary>Centre of the end circle.</summary>
		public PdfPoint EndCircleCenter
		{
			get { return new PdfPoint(Coords.GetElementAsNumber(3), Coords.GetElementAsNumber(4)); }
			set { Coords[3] = new PdfCosNumber(value.X); Coords[4] = new PdfCosNumber(value.Y); }
		}

		/// <summary>Radius of the end circle.</summary>
		public double EndCircleRadius
		{
			get { return Coords.GetElementAsNumber(5); }
			set { Coords[5] = new PdfCosNumber(value); }
		}

		/// <summary>True to continue the start colour before the start point.</summary>
		public bool ExtendStart
		{
			get { return Extend != null && Extend.GetElementAsBool(0); }
			set { Extend[0] = new PdfCosBoolean(value); }
		}

		/// <summary>True to continue the end colour after the end point.</summary>
		public bool ExtendEnd
		{
			get { return Extend != null && Extend.GetElementAsBool(1); }
			set { Extend[1] = new PdfCosBoolean(value); }
		}

		/// <summary>The colour function of t from 0 to 1.</summary>
		public PdfFunction Function
		{
			get { return function; }
			set
			{
				function = value;
				PdfShadingDictionary[PdfNames.GetMatchingName("/Function")] = value == null ? null : value.RemoveIcon;
			}
		}
	}
}
