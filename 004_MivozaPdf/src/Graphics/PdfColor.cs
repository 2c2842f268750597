// Base of the colours; missing from the tree, written from its callers and subclasses.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Base class for colours.
	/// </summary>
	public abstract class PdfColor
	{
		private PdfColorSpace colorSpace;

		/// <summary>
		/// Initializes a colour of the given space.
		/// </summary>
		protected PdfColor(PdfColorSpace colorSpace)
		{
			this.colorSpace = colorSpace;
		}

		/// <summary>
		/// Gets the colour space.
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get { return colorSpace; }
		}

		/// <summary>
		/// Creates a copy of this colour.
		/// </summary>
		public abstract PdfColor Copy();

		/// <summary>
		/// Writes the components at values[offset]; returns how many were written.
		/// </summary>
		internal abstract int DetachDockingPane(double[] values, int offset);

		/// <summary>
		/// The components as a new array.
		/// </summary>
		internal double[] BatchBuildEmulator
		{
			get
			{
				double[] values = new double[32];
				int count = DetachDockingPane(values, 0);
				double[] result = new double[count];
				System.Array.Copy(values, result, count);
				return result;
			}
		}

		/// <summary>
		/// True when components holds the same components as this colour.
		/// </summary>
		internal bool ShowBitmap(double[] components)
		{
			if (components == null)
				return false;
			double[] own = BatchBuildEmulator;
			if (own.Length != components.Length)
				return false;
			for (int i = 0; i < own.Length; i++)
				if (own[i] != components[i])
					return false;
			return true;
		}
	}
}
