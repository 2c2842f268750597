// An element or text node of the library's small XML DOM; missing from the tree, written from its
// callers (XMP metadata, SVG drawing, form data import and export).
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlNode
	{
		private Dictionary<string, string> style;

		/// <summary>
		/// An element with the given name.
		/// </summary>
		internal XmlNode(XmlName name)
		{
			Name = name;
			Type = XmlNodeType.Element;
			Attributes = new Dictionary<XmlName, string>();
			ChildNodes = new List<XmlNode>();
		}

		/// <summary>The element name.</summary>
		internal XmlName Name { get; set; }

		/// <summary>Element or text.</summary>
		internal XmlNodeType Type { get; set; }

		/// <summary>The attributes.</summary>
		internal Dictionary<XmlName, string> Attributes { get; set; }

		/// <summary>The child nodes.</summary>
		internal List<XmlNode> ChildNodes { get; private set; }

		/// <summary>The parent; null for the root.</summary>
		internal XmlNode ParentNode { get; set; }

		/// <summary>The document the node was read from.</summary>
		internal XmlDocument Document { get; set; }

		/// <summary>The text content (of a text node, or of an element's text).</summary>
		internal string Content { get; set; }

		/// <summary>The namespace declaration attribute that defines the element's prefix.</summary>
		internal XmlName XmlNamespace { get; set; }

		/// <summary>
		/// The declarations of the style attribute ("fill:red; stroke:blue").
		/// </summary>
		internal Dictionary<string, string> Style
		{
			get
			{
				if (style == null)
				{
					style = new Dictionary<string, string>();
					string text;
					if (Attributes.TryGetValue(new XmlName("style"), out text) && text != null)
						XmlDocument.ParseDeclarations(text, style);
				}
				return style;
			}
		}

		/// <summary>
		/// The first child element with the given name; null when there is none.
		/// </summary>
		internal XmlNode SelectSingleNode(string name)
		{
			return SelectSingleNode(name, null, null);
		}

		/// <summary>
		/// The first child element with the given name that has attribute (with value, when not
		/// null); null when there is none.
		/// </summary>
		internal XmlNode SelectSingleNode(string name, string attribute, string value)
		{
			foreach (XmlNode child in ChildNodes)
			{
				if (child.Type != XmlNodeType.Element || child.Name == null || child.Name.Value != name)
					continue;
				if (attribute != null)
				{
					string found;
					if (!child.Attributes.TryGetValue(new XmlName(attribute), out found))
						continue;
					if (value != null && found != value)
						continue;
				}
				return child;
			}
			return null;
		}

		/// <summary>
		/// The element reached by following path (child names) from this node.
		/// </summary>
		internal XmlNode SelectSingleNode(string[] path)
		{
			XmlNode node = this;
			foreach (string name in path)
			{
				node = node.SelectSingleNode(name);
				if (node == null)
					return null;
			}
			return node;
		}

		/// <summary>
		/// The elements reached by following path (child names) from this node.
		/// </summary>
		internal List<XmlNode> SelectNodes(string[] path)
		{
			List<XmlNode> current = new List<XmlNode> { this };
			foreach (string name in path)
			{
				List<XmlNode> next = new List<XmlNode>();
				foreach (XmlNode node in current)
					foreach (XmlNode child in node.ChildNodes)
						if (child.Type == XmlNodeType.Element && child.Name != null && child.Name.Value == name)
							next.Add(child);
				current = next;
			}
			return current;
		}

		/// <summary>
		/// The namespace a prefix stands for at this node (an empty prefix: the default namespace).
		/// </summary>
		private string LookupNamespace(string prefix)
		{
			string declaration = prefix.Length == 0 ? "xmlns" : "xmlns:" + prefix;
			for (XmlNode node = this; node != null; node = node.ParentNode)
			{
				string value;
				if (node.Attributes != null && node.Attributes.TryGetValue(new XmlName(declaration), out value))
					return value ?? string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Writes the node and its children.
		/// </summary>
		internal virtual void Save(System.Xml.XmlWriter writer)
		{
			if (Type == XmlNodeType.Text)
			{
				writer.WriteString(Content ?? string.Empty);
				return;
			}
			// Prefixed names are written with the namespaces their xmlns attributes declare, here
			// or on an ancestor.
			writer.WriteStartElement(Name.Prefix, Name.LocalName, LookupNamespace(Name.Prefix));
			foreach (var attribute in Attributes)
			{
				XmlName key = attribute.Key;
				if (key.Prefix == "xmlns" || key.Prefix == "xml")
					writer.WriteAttributeString(key.Prefix, key.LocalName, null, attribute.Value ?? string.Empty);
				else if (key.Prefix.Length == 0)
				{
					if (key.LocalName != "xmlns")
						writer.WriteAttributeString(key.LocalName, attribute.Value ?? string.Empty);
				}
				else
					writer.WriteAttributeString(key.Prefix, key.LocalName, LookupNamespace(key.Prefix), attribute.Value ?? string.Empty);
			}
			if (!string.IsNullOrEmpty(Content))
				writer.WriteString(Content);
			foreach (XmlNode child in ChildNodes)
				child.Save(writer);
			writer.WriteEndElement();
		}
	}
}
