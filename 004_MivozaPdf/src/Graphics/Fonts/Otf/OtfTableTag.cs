// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	/// <summary>
	/// OpenType table tag.
	/// </summary>
	public enum OtfTableTag
	{
		Avar,
		Cbdt,
		Cblc,
		Cff,
		Cmap,
		Colr,
		Cpal,
		Cvt,
		Dsig,
		Fpgm,
		Glyf,
		Gsub,
		Head,
		Hhea,
		Hmtx,
		Kern,
		Loca,
		Maxp,
		Name,
		Os2,
		Post,
		Prep,
		Svg,
	}
}
