/*
 * Appends one named XML attribute to a builder as a formatted key-value entry, skipping it when
 * absent or empty; the key's first letter is upper-cased, so "color" becomes "Color".
 */
using System;
using System.Text;
using System.Xml;
using norbera.presenter;

namespace merged
{
    sealed class QueueSerializer
    {
        static void IncreaseFile(StringBuilder sb, XmlAttributeCollection attributes, string attribute_name)
        {
            if (attributes[attribute_name] == null) return;

            if (attributes[attribute_name].Value.Length <= 0) return;

            sb.AppendFormat(RequestCache.GetClassificationType("KeyValue"), $"{char.ToUpper(attribute_name[0])}{attribute_name.Substring(1)}", attributes[attribute_name].Value);
        }
    }
}
