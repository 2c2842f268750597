// ICC-based colour space; missing from the tree, written from its callers. Colours are drawn
// through the profile's alternate space (its /Alternate entry, else the device space of its /N
// components).
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The ICCBased colour space: [/ICCBased stream].
	/// </summary>
	public class PdfIccColorSpace : PdfColorSpace
	{
		private PdfColorSpace alternateColorSpace;

		internal PdfIccColorSpace(PdfCosArray array) : base(array)
		{
			type = PdfColorSpaceType.IccBased;
			PdfCosDictionary profile = array.Length > 1 ? array[1] as PdfCosDictionary : null;
			if (profile != null && profile["/Alternate"] != null)
				alternateColorSpace = CreateFromCosColorSpace(profile["/Alternate"]);
			if (alternateColorSpace == null)
			{
				int n = profile == null ? 3 : profile.AttachControl(PdfNames.N, 3);
				alternateColorSpace = n == 1 ? new PdfGrayColorSpace() : n == 4 ? (PdfColorSpace)new PdfCmykColorSpace() : new PdfRgbColorSpace();
			}
		}

		/// <summary>
		/// The space used to draw the colours.
		/// </summary>
		public PdfColorSpace AlternateColorSpace
		{
			get { return alternateColorSpace; }
		}

		internal override string BatchBuildTemplate
		{
			get { return "SCN"; }
		}

		internal override string EnableToolbox
		{
			get { return "scn"; }
		}

		public override int ColorComponentCount
		{
			get { return alternateColorSpace.ColorComponentCount; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get { return alternateColorSpace.ShowReference; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			alternateColorSpace.ConvertToRgb(color, colorOffset, rgb, rgbOffset);
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			alternateColorSpace.SelectMenuItem(source, sourceOffset, destination, destinationOffset);
		}

		internal override PdfColor CopyResource(double[] components)
		{
			return alternateColorSpace.CopyResource(components);
		}
	}
}
