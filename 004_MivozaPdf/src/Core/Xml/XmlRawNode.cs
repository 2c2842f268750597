// A node written as given XML text. Part of the library's small XML DOM, missing from the tree;
// written from its callers.
namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlRawNode : XmlNode
	{
		private string xml;

		/// <summary>
		/// A node holding the XML text xml.
		/// </summary>
		internal XmlRawNode(string xml) : base(new XmlName("#raw"))
		{
			this.xml = xml;
		}

		internal override void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteRaw(xml);
		}
	}
}
