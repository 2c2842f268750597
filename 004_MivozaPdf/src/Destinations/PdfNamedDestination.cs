// Named destination; missing from the tree, written from its callers. As a destination it
// refers to the name; as an entry of the document's name tree it holds the target destination.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// A destination given by name.
	/// </summary>
	public class PdfNamedDestination : PdfDestination
	{
		private PdfCosString name;

		/// <summary>
		/// A named destination with no name yet.
		/// </summary>
		public PdfNamedDestination()
		{
			type = PdfDestinationType.NamedDestination;
			name = new PdfCosString(string.Empty);
		}

		/// <summary>
		/// The name.
		/// </summary>
		public string Name
		{
			get { return name.Value; }
			set { name = new PdfCosString(value); }
		}

		/// <summary>
		/// The name as a COS string.
		/// </summary>
		internal PdfCosString DisposePane
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// The destination the name stands for.
		/// </summary>
		public PdfDestination Destination { get; set; }
	}
}
