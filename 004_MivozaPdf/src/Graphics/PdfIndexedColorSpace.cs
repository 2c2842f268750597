// Indexed colour space; missing from the tree, written from its callers.
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// An indexed colour space: [/Indexed base hival lookup].
	/// </summary>
	public class PdfIndexedColorSpace : PdfColorSpace
	{
		private PdfColorSpace baseColorSpace;
		private byte[] colorTable;
		private double[] rawColorTable;
		private byte[] rgbColorTable;

		/// <summary>
		/// A new indexed colour space over DeviceRGB with no colours.
		/// </summary>
		public PdfIndexedColorSpace() : base(new PdfCosArray())
		{
			type = PdfColorSpaceType.Indexed;
			CosArray.Add(PdfNames.Indexed);
			CosArray.Add(PdfNames.DeviceRGB);
			CosArray.Add(new PdfCosNumber(0));
			CosArray.Add(new PdfCosBinaryString(new byte[0]));
			baseColorSpace = new PdfRgbColorSpace();
			colorTable = new byte[0];
		}

		internal PdfIndexedColorSpace(PdfCosArray array) : base(array)
		{
			type = PdfColorSpaceType.Indexed;
			baseColorSpace = CreateFromCosColorSpace(array[1]) ?? new PdfRgbColorSpace();
			PdfCosObject lookup = array.Length > 3 ? array[3] : null;
			PdfCosStream stream = lookup as PdfCosStream;
			PdfCosString text = lookup as PdfCosString;
			PdfCosBinaryString binary = lookup as PdfCosBinaryString;
			if (stream != null)
				colorTable = stream.Stream;
			else if (binary != null)
				colorTable = binary.Value;
			else if (text != null)
				colorTable = text.BinaryValue ?? NetStandard.EditorTable.GenerateEmulator(text.Value);
			else
				colorTable = new byte[0];
		}

		private PdfCosArray CosArray
		{
			get { return QuoteNode as PdfCosArray; }
		}

		/// <summary>
		/// The space the table's colours are in.
		/// </summary>
		public PdfColorSpace BaseColorSpace
		{
			get { return baseColorSpace; }
			set
			{
				baseColorSpace = value;
				CosArray[1] = value.QuoteNode;
				rawColorTable = null;
				rgbColorTable = null;
			}
		}

		/// <summary>
		/// Number of colours in the table.
		/// </summary>
		public int ColorCount
		{
			get { return (int)((CosArray[2] as PdfCosNumber).Value) + 1; }
			set { CosArray[2] = new PdfCosNumber(value - 1); }
		}

		/// <summary>
		/// The colour table: ColorCount entries of the base space's components, one byte each.
		/// </summary>
		public byte[] ColorTable
		{
			get { return colorTable; }
			set
			{
				colorTable = value;
				CosArray[3] = new PdfCosBinaryString(value);
				rawColorTable = null;
				rgbColorTable = null;
			}
		}

		/// <summary>
		/// Builds the decoded tables (components 0..1 and RGB bytes) from the colour table.
		/// </summary>
		internal void Init()
		{
			int components = baseColorSpace.ColorComponentCount;
			int count = components == 0 ? 0 : colorTable.Length / components;
			rawColorTable = new double[count * components];
			for (int i = 0; i < rawColorTable.Length; i++)
				rawColorTable[i] = colorTable[i] / 255.0;
			rgbColorTable = new byte[count * 3];
			for (int i = 0; i < count; i++)
				baseColorSpace.ConvertToRgb(rawColorTable, i * components, rgbColorTable, i * 3);
		}

		/// <summary>
		/// The table with components as 0..1 values.
		/// </summary>
		internal double[] RawColorTableData
		{
			get
			{
				if (rawColorTable == null)
					Init();
				return rawColorTable;
			}
		}

		/// <summary>
		/// The table as RGB bytes, 3 per colour.
		/// </summary>
		internal byte[] RgbColorTable
		{
			get
			{
				if (rgbColorTable == null)
					Init();
				return rgbColorTable;
			}
		}

		public override int ColorComponentCount
		{
			get { return 1; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get { return baseColorSpace.ShowReference; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			byte[] table = RgbColorTable;
			int index = (int)color[colorOffset];
			if (index * 3 + 2 < table.Length)
			{
				rgb[rgbOffset] = table[index * 3];
				rgb[rgbOffset + 1] = table[index * 3 + 1];
				rgb[rgbOffset + 2] = table[index * 3 + 2];
			}
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			double[] table = RawColorTableData;
			int components = baseColorSpace.ColorComponentCount;
			int index = (int)source[sourceOffset];
			if ((index + 1) * components <= table.Length)
				baseColorSpace.SelectMenuItem(table, index * components, destination, destinationOffset);
		}

		internal override PdfColor CopyResource(double[] components)
		{
			double[] table = RawColorTableData;
			int count = baseColorSpace.ColorComponentCount;
			double[] color = new double[count];
			int index = (int)components[0];
			if ((index + 1) * count <= table.Length)
				System.Array.Copy(table, index * count, color, 0, count);
			return baseColorSpace.CopyResource(color);
		}
	}
}
