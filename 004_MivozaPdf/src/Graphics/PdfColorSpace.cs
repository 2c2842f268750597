// Base of the colour spaces; missing from the tree, written from its callers and subclasses.
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Base class for PDF colour spaces.
	/// </summary>
	public abstract class PdfColorSpace
	{
		/// <summary>
		/// The colour space family.
		/// </summary>
		protected PdfColorSpaceType type;

		private PdfCosObject cosObject;
		// The name a content stream gave this space, set by the content parsers.
		private string contentName;

		/// <summary>
		/// Wraps the COS form of the colour space (a name or an array).
		/// </summary>
		internal PdfColorSpace(PdfCosObject cosObject)
		{
			this.cosObject = cosObject;
		}

		/// <summary>
		/// Gets the colour space family.
		/// </summary>
		public PdfColorSpaceType Type
		{
			get { return type; }
		}

		/// <summary>
		/// The COS form of the colour space.
		/// </summary>
		internal PdfCosObject QuoteNode
		{
			get { return cosObject; }
		}

		/// <summary>
		/// The colour space as written in a content stream (its name).
		/// </summary>
		internal virtual string SaveStore
		{
			get { return contentName ?? (cosObject == null ? string.Empty : cosObject.ToString()); }
			set { contentName = value; }
		}

		/// <summary>
		/// Operator that sets the stroke colour in this space.
		/// </summary>
		internal virtual string BatchBuildTemplate
		{
			get { return "SC"; }
		}

		/// <summary>
		/// Operator that sets the fill colour in this space.
		/// </summary>
		internal virtual string EnableToolbox
		{
			get { return "sc"; }
		}

		/// <summary>
		/// Number of colour components.
		/// </summary>
		public abstract int ColorComponentCount { get; }

		/// <summary>
		/// The device family that colours of this space are drawn in.
		/// </summary>
		internal abstract PdfColorSpaceType ShowReference { get; }

		/// <summary>
		/// Converts a colour of this space to 8 bit RGB.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset);

		/// <summary>
		/// Converts a colour of this space to the components of its device space.
		/// </summary>
		internal abstract void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset);

		/// <summary>
		/// Creates a colour of this space from its components.
		/// </summary>
		internal abstract PdfColor CopyResource(double[] components);

		public override int GetHashCode()
		{
			return type.GetHashCode();
		}

		/// <summary>
		/// Creates the colour space described by a COS name or array.
		/// </summary>
		internal static PdfColorSpace CreateFromCosColorSpace(PdfCosObject cosObject)
		{
			PdfCosName name = cosObject as PdfCosName;
			if (name != null)
			{
				switch (name.Value)
				{
					case "/DeviceRGB":
					case "/RGB":
						return new PdfRgbColorSpace();
					case "/DeviceGray":
					case "/G":
						return new PdfGrayColorSpace();
					case "/DeviceCMYK":
					case "/CMYK":
						return new PdfCmykColorSpace();
					case "/Pattern":
						return new PdfPatternColorSpace((PdfCosArray)null);
				}
				return null;
			}

			PdfCosArray array = cosObject as PdfCosArray;
			if (array == null || array.Length == 0)
				return null;
			switch (array[0].ToString())
			{
				case "/CalGray":
					return new PdfCalGrayColorSpace(array);
				case "/CalRGB":
					return new PdfCalRgbColorSpace(array);
				case "/Lab":
					return new PdfLabColorSpace(array);
				case "/ICCBased":
					return new PdfIccColorSpace(array);
				case "/Indexed":
				case "/I":
					return new PdfIndexedColorSpace(array);
				case "/Pattern":
					return new PdfPatternColorSpace(array);
				case "/DeviceRGB":
				case "/DeviceGray":
				case "/DeviceCMYK":
					return CreateFromCosColorSpace(array[0]);
			}
			return null;
		}
	}
}
