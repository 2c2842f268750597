// Token kinds of the PDF object parser; missing from the tree, written from its callers.
namespace Mivoza.Pdf.NetStandard
{
	internal enum TokenType
	{
		Integer,
		Real,
		String,
		Name,
		Keyword,
		True,
		False,
		Null,
		ArrayStart,
		ArrayEnd,
		DictionaryStart,
		DictionaryEnd,
		Reference,
		Obj,
		EndObj,
		Stream,
	}
}
