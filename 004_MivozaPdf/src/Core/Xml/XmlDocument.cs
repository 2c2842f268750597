// An XML document of the library's small XML DOM: reads the text into XmlNode elements and keeps
// the CSS rules of SVG style sheets. Missing from the tree; written from its callers. Reading
// goes through .NET's System.Xml reader.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlDocument
	{
		/// <summary>The root element.</summary>
		internal XmlNode Root { get; set; }

		/// <summary>CSS rules of the document's style elements: selector to declarations.</summary>
		internal Dictionary<string, Dictionary<string, string>> Css { get; private set; }

		/// <summary>
		/// Reads the XML of stream.
		/// </summary>
		internal void Load(Stream stream)
		{
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
			settings.XmlResolver = null;
			settings.CheckCharacters = false;
			XmlNameCache names = new XmlNameCache();
			XmlNode current = null;
			StringBuilder text = new StringBuilder();
			using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case System.Xml.XmlNodeType.Element:
							XmlNode element = new XmlNode(names.GetName(reader.Name));
							element.Document = this;
							bool empty = reader.IsEmptyElement;
							if (reader.HasAttributes)
							{
								while (reader.MoveToNextAttribute())
								{
									XmlName name = names.GetName(reader.Name);
									element.Attributes[name] = reader.Value;
									if (reader.Prefix == "xmlns" && reader.LocalName == element.Name.Prefix)
										element.XmlNamespace = name;
								}
								reader.MoveToElement();
							}
							if (current == null)
								Root = element;
							else
							{
								element.ParentNode = current;
								current.ChildNodes.Add(element);
							}
							if (!empty)
								current = element;
							break;
						case System.Xml.XmlNodeType.Text:
						case System.Xml.XmlNodeType.CDATA:
						case System.Xml.XmlNodeType.SignificantWhitespace:
							if (current != null)
							{
								XmlNode textNode = new XmlNode(names.GetName("#text"));
								textNode.Type = XmlNodeType.Text;
								textNode.Content = reader.Value;
								textNode.Document = this;
								textNode.ParentNode = current;
								current.ChildNodes.Add(textNode);
								current.Content = (current.Content ?? string.Empty) + reader.Value;
								if (current.Name.LocalName == "style")
									ParseCss(reader.Value);
							}
							break;
						case System.Xml.XmlNodeType.EndElement:
							if (current != null)
								current = current.ParentNode;
							break;
					}
				}
			}
		}

		private void ParseCss(string text)
		{
			if (Css == null)
				Css = new Dictionary<string, Dictionary<string, string>>();
			int position = 0;
			while (position < text.Length)
			{
				int open = text.IndexOf('{', position);
				if (open < 0)
					break;
				int close = text.IndexOf('}', open);
				if (close < 0)
					break;
				string selectors = text.Substring(position, open - position);
				Dictionary<string, string> declarations = new Dictionary<string, string>();
				ParseDeclarations(text.Substring(open + 1, close - open - 1), declarations);
				foreach (string selector in selectors.Split(','))
				{
					string key = selector.Trim();
					if (key.Length == 0)
						continue;
					Dictionary<string, string> rule;
					if (!Css.TryGetValue(key, out rule))
						Css[key] = rule = new Dictionary<string, string>();
					foreach (var declaration in declarations)
						rule[declaration.Key] = declaration.Value;
				}
				position = close + 1;
			}
		}

		/// <summary>
		/// Adds the "name: value" declarations of text (separated by ';') to result.
		/// </summary>
		internal static void ParseDeclarations(string text, Dictionary<string, string> result)
		{
			foreach (string part in text.Split(';'))
			{
				int colon = part.IndexOf(':');
				if (colon <= 0)
					continue;
				result[part.Substring(0, colon).Trim()] = part.Substring(colon + 1).Trim();
			}
		}
	}
}
