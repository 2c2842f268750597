/*
 * Serializes a ComponentToken tree into an indented XML string. CloseDisk writes the declaration,
 * the doctype and a root element with one attribute, then hands the tree to WriteNode. WriteNode
 * recurses: each node becomes an element named by its dataList, and the kind of node decides how
 * its ble payload becomes content.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace merged {
    static public class OutlineConverter {
        static public string CloseDisk(ComponentToken root) {
            StringBuilder builder=new StringBuilder();
            XmlWriterSettings settings=new XmlWriterSettings();
            settings.Indent=true;
            settings.IndentChars=DriveTree.CloseDisk(91071);
            settings.Encoding=Encoding.UTF8;
            using(XmlWriter writer=XmlWriter.Create(builder, settings)) {
                writer.WriteStartDocument();
                writer.WriteDocType(DriveTree.CloseDisk(307),DriveTree.CloseDisk(92508),DriveTree.CloseDisk(92563),null);
                writer.WriteStartElement(DriveTree.CloseDisk(307));
                writer.WriteAttributeString(DriveTree.CloseDisk(18511),DriveTree.CloseDisk(92656));
                WriteNode(writer,root);
                writer.WriteEndElement();
                writer.Flush();
                // Flush moves buffered output into the builder before it is read, or the returned
                // string could be cut short.
                return builder.ToString();
            }
        }
        static private void WriteNode(XmlWriter writer, ComponentToken node) {
            writer.WriteStartElement(node.dataList);
            // Map nodes write, for each child, a key element holding the key, followed by the
            // child's own element as a sibling.
            if(node.dataList==ComponentToken.nameID) {
                Dictionary<string,ComponentToken> children=node.CloseDisk();
                foreach(string key in children.Keys) {
                    writer.WriteElementString(DriveTree.CloseDisk(68630),key);
                    WriteNode(writer,children[key]);
                }
            }
            else if(node.dataList==ComponentToken.urlHandle) {
                // List nodes hold a ComponentToken array, and each item is written in array order.
                ComponentToken[] items=(ComponentToken[])node.ble;
                foreach(ComponentToken item in items) {
                    WriteNode(writer,item);
                }
            }
            else if(node.dataList==ComponentToken.activeSession) {
                // Byte payloads are turned into text by MenuResolver.CloseDisk before writing.
                byte[] bytes=(byte[])node.ble;
                writer.WriteString(MenuResolver.CloseDisk(bytes));
            }
            else {
                // Any other kind is written as the ToString text of its payload.
                writer.WriteString(node.ble.ToString());
            }
            writer.WriteEndElement();
        }
    }
}
