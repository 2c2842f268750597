namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
	/// <summary>
	/// Contains list of supported font tags
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum PdfTrueTypeTags
	{
		/// <summary>
		/// "ttcf"
		/// </summary>
		Ttcf = 0x74746366,

		/// <summary>
		/// "OTTO"
		/// </summary>
		Otto = 0x4F54544F,

		/// <summary>
		/// "true"
		/// </summary>
		True = 0x74727565,

		/// <summary>
		/// "typ1"
		/// </summary>
		Typ1 = 0x74797031,

		/// <summary>
		/// "head"
		/// </summary>
		Head = 0x68656164,

		/// <summary>
		/// "maxp"
		/// </summary>
		Maxp = 0x6D617870,

		/// <summary>
		/// "cmap"
		/// </summary>
		Cmap = 0x636D6170,

		/// <summary>
		/// "name"
		/// </summary>
		Name = 0x6E616D65,

		/// <summary>
		/// "post"
		/// </summary>
		Post = 0x706F7374,

		/// <summary>
		/// "hhea"
		/// </summary>
		Hhea = 0x68686561,

		/// <summary>
		/// "hmtx"
		/// </summary>
		Hmtx = 0x686D7478,

		/// <summary>
		/// "OS/2"
		/// </summary>
		Os2 = 0x4F532F32,

		/// <summary>
		/// "loca"
		/// </summary>
		Loca = 0x6C6F6361,

		/// <summary>
		/// "glyf"
		/// </summary>
		Glyf = 0x676C7966,

		/// <summary>
		/// "CFF "
		/// </summary>
		Cff = 0x43464620
	}
}
