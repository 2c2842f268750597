// Part of the library's small XML DOM, missing from the tree; written from its callers.
namespace Mivoza.Pdf.Core.Xml
{
	internal enum XmlNodeType
	{
		Element,
		Text,
	}
}
