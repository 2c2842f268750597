// A qualified XML name of the library's small XML DOM (used for XMP metadata, SVG and form
// data). The DOM is missing from the tree; written from its callers.
namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlName
	{
		/// <summary>
		/// A name such as "rdf:Description".
		/// </summary>
		internal XmlName(string value)
		{
			Value = value;
			int colon = value.IndexOf(':');
			Prefix = colon < 0 ? string.Empty : value.Substring(0, colon);
			LocalName = colon < 0 ? value : value.Substring(colon + 1);
		}

		/// <summary>The qualified name.</summary>
		internal string Value { get; private set; }

		/// <summary>The part before the colon; empty when there is none.</summary>
		internal string Prefix { get; private set; }

		/// <summary>The part after the colon.</summary>
		internal string LocalName { get; private set; }

		public override bool Equals(object obj)
		{
			XmlName other = obj as XmlName;
			return other != null && other.Value == Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
