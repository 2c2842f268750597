// Axial (linear gradient) shading, ShadingType 2. Missing from the tree; written from its
// callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Colour blended along a line from StartPoint to EndPoint.
	/// </summary>
	public class PdfAxialShading : PdfShading
	{
		private PdfFunction function;

		public PdfAxialShading() : base()
		{
			PdfShadingDictionary[PdfNames.ShadingType] = new PdfCosNumber(2);
			PdfShadingDictionary[PdfNames.GetMatchingName("/Coords")] = new PdfCosArray(new double[4]);
			PdfShadingDictionary[PdfNames.GetMatchingName("/Extend")] = new PdfCosArray(new PdfCosObject[] { new PdfCosBoolean(false), new PdfCosBoolean(false) });
		}

		internal PdfAxialShading(PdfCosDictionary shadingDictionary) : base(shadingDictionary)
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

		/// <summary>Start of the axis.</summary>
		public PdfPoint StartPoint
		{
			get { return new PdfPoint(Coords.GetElementAsNumber(0), Coords.GetElementAsNumber(1)); }
			set { Coords[0] = new PdfCosNumber(value.X); Coords[1] = new PdfCosNumber(value.Y); }
		}

		/// <summary>End of the axis.</summary>
		public PdfPoint EndPoint
		{
			get { return new PdfPoint(Coords.GetElementAsNumber(2), Coords.GetElementAsNumber(3)); }
			set { Coords[2] = new PdfCosNumber(value.X); Coords[3] = new PdfCosNumber(value.Y); }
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
