using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Specifies PDF standard artifact structure element attribute.
	/// </summary>
	public class PdfStandardArtifactAttribute : PdfStructureElementAttribute
	{
		#region Public constructors
		/// <summary>
		/// Initializes a new instance of <see cref="PdfStandardArtifactAttribute"/> class.
		/// </summary>
		public PdfStandardArtifactAttribute()
		{
			CosDictionary[PdfNames.O] = PdfNames.Artifact;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the artifact type.
		/// </summary>
		public PdfStandardArtifactType Type
		{
			// A missing or unrecognised type reads as Layout, so the getter cannot tell an unset
			// type from an explicit Layout.
			get { return OutlineResolver.IncreaseDrive<PdfStandardArtifactType>(base.CosDictionary.GetKeyValueAsString(PdfNames.Type, ""), PdfStandardArtifactType.Layout); }
			// The enum member name becomes the name value, for example Pagination is written as
			// "/Pagination".
			set { CosDictionary[PdfNames.Type] = new PdfCosName("/" + value.ToString()); }
		}

		/// <summary>
		/// Gets or sets type of repeating artifact.
		/// </summary>
		public PdfStandardArtifactSubtype Subtype
		{
			// A missing or unrecognised subtype reads as Unknown.
			get { return OutlineResolver.IncreaseDrive<PdfStandardArtifactSubtype>(base.CosDictionary.GetKeyValueAsString(PdfNames.Subtype, ""), PdfStandardArtifactSubtype.Unknown); }
			set { CosDictionary[PdfNames.Subtype] = new PdfCosName("/" + value.ToString()); }
		}

		/// <summary>
		/// Gets or sets the bounding box represented by a <see cref="PdfStandardRectangle"/>.
		/// </summary>
		public PdfStandardRectangle BoundingBox
		{
			get 
			{ 
				PdfStandardRectangle result = null;
				PdfCosArray cosArray = base.CosDictionary[PdfNames.BBox] as PdfCosArray;
				if (cosArray != null)
				{
					// A bounding box needs exactly four numbers; arrays of any other length read
					// as null.
					if (cosArray.Length == 4)
					{
						result = new PdfStandardRectangle(cosArray.ExtractXmlFile());
					}
				}

				return result;
			}
			// Null removes the bounding box entry.
			set { base.CosDictionary[PdfNames.BBox] = value == null ? null : value.CosArray; }
		}
		#endregion
	}
}
